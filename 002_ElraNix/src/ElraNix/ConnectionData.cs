/*
 * Plain request and response shapes for server calls. A request carries a url plus parallel key
 * and value lists, a response carries a code and a message, and subclasses add a typed data
 * payload. BindData pairs one request with its response.
 */
using System.Collections.Generic;


namespace ElraNix
{
    public class SendData
    {
        public string url;
    }

    public class SendTextData : SendData
    {

        /// <summary>
        /// keys[i] goes with values[i], so both lists must grow together. A key added without its
        /// value shifts every later pair.
        /// </summary>
        public List<string> keys = new List<string>();
        public List<string> values = new List<string>();
    }

    public class SendDesignContentData : SendTextData
    {
        public SendDesignContentData()
        {
        }

        public void setData()
        {

        }
    }


    public class ReceiveData
    {
        public string code;
        public string message;
    }

    public class SendDesignContentDataResult : ReceiveData
    {
        /// <summary>
        /// Holds the image url and content id the server returns after a design upload.
        /// </summary>
        public housedesignid data;
    }

    public class housedesignid
    {
        public string imageurl;
        public string housdedesigncontentid;
    }

    /// <summary>
    /// The data payload is a full DesignData object rather than plain strings.
    /// </summary>
    public class FetchDesignContentDataResult:ReceiveData
    {
        public DataNotConfuser.DesignData data;
    }


    public class BindData
    {
        public SendData sendData;
        public ReceiveData receiveData;
    }
}
