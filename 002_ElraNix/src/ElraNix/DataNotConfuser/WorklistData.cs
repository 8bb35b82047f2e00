/*
 * Work list response with the same shape as DesignListData: a count string plus entries of name,
 * area, image, house id and update time.
 */
using System.Collections.Generic;

namespace ElraNix.DataNotConfuser
{
    class WorkListData : UIData
    {
        public string code;
        public string message;
        public WorkBaseData2 data;
    }

    public class WorkBaseData2 : UIData
    {
        public string count;
        public List<WorkBaseData> list;
    }

    public class WorkBaseData : UIData
    {
        public string name;
        public string area;//house area
        public string img_house;
        public string house_id;
        public string update_time;
    }
}
