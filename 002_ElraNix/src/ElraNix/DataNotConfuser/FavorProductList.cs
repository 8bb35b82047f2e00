/*
 * Favorite-product list response: code and message wrap a total_num string plus one record per
 * favorite.
 */
using System.Collections.Generic;

namespace ElraNix.DataNotConfuser
{
    public class FavorProductListData : UIData
    {
        public string code;
        public string message;
        public FavorProductBaseData2 data;
    }

    public class FavorProductBaseData2 : UIData
    {

        public string total_num;
        public List<FavorProductBaseData> list;
    }

    /// <summary>
    /// Every field, including the ids and the price, is kept as a string, so callers parse numbers
    /// themselves.
    /// </summary>
    public class FavorProductBaseData : UIData
    {
        public string goods_name;  // goods name
        public string goods_thumb;  //thumb url 
        public string specifications;
        public string rec_id;
        public string user_id;
        public string goods_id;// product id
        public string shop_price;//market price of goods
        public string add_time;
        public string is_attention;
    }
}
