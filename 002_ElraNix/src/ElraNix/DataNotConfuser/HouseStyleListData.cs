/*
 * Style list response whose data is a flat list of style id and name pairs.
 */
using System.Collections.Generic;

namespace ElraNix.DataNotConfuser
{
    public class HouseStyleListData : UIData
    {
        public string code;
        public string message;
        public List<HouseStyleData> data;
    }

    public class HouseStyleData : UIData
    {
        public string style_id;
        public string style_name;
    }
}
