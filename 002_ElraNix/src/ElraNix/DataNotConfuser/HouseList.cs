/*
 * House list response: a code/message envelope with count, total_num and one summary per house.
 * NumberMessage is a separate holder for a total number string.
 */
using System.Collections.Generic;

namespace ElraNix.DataNotConfuser
{
    public class HouseListData : UIData
    {
        public string code;
        public string message;
        public HouseBaseData2 data;
    }

    public class NumberMessage
    {
        public string totalnumber;
    }

    public class HouseBaseData2 : UIData
    {
        public string count;
        public string total_num;
        public List<HouseBaseData> list;
    }

    public class HouseBaseData : UIData
    {
        public string house_id;
        public string name;//house name
        public string area;//house area
        public string outline;
        /// <summary>
        /// if_collect is a string flag, not a bool, as in HouseDetailsData2.
        /// </summary>
        public string if_collect;//if want collect
        public string img_house;//image url 
        public string shi_num;
        public string ting_num;
        public string wei_num;
        public string chu_num;
        public string qu_name;  //District Name
        public string effect_img_big;
    }
}
