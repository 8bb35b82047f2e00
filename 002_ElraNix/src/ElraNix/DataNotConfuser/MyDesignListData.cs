/*
 * Design list shape with an int code and a NumberMessage as its message, unlike the string
 * code/message pairs of the other responses.
 */
using System.Collections.Generic;

namespace ElraNix.DataNotConfuser
{
    class MyDesignListData : UIData
    {
        public int code;
        public NumberMessage message;
        public List<MyDesignBaseData> data;
    }

    class MyDesignBaseData : UIData
    {
        public string designid;
        public string designname;
        public string squaremeter;
        public string designdesc;
        public string designiconurl;
    }
}
