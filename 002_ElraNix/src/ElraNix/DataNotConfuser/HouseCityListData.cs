/*
 * City list response whose data is a flat list of area id and name pairs.
 */
using System.Collections.Generic;

namespace ElraNix.DataNotConfuser
{
    public class CityListData : UIData
    {
        public string code;
        public string message;
        public List<CityData> data;
    }

    public class CityData : UIData
    {
        public string area_id;
        public string area_name;
    }
}
