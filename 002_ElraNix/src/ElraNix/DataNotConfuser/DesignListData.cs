/*
 * Design list response: a code/message envelope whose data carries a count string and a list of
 * entries, each with a name, area, image, house id and update time.
 */
using System.Collections.Generic;

namespace ElraNix.DataNotConfuser
{
    class DesignListData : UIData
    {
        public string code;
        public string message;
        public DesignBaseData2 data;
    }

    public class DesignBaseData2 : UIData
    {
        public string count;
        public List<DesignBaseData> list;
    }

    public class DesignBaseData : UIData
    {
        public string name;
        public string area;//house area
        public string img_house;
        public string house_id;
        public string update_time;
    }
}
