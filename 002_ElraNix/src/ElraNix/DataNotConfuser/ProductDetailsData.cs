/*
 * Product shapes. ProductDetailsData2 wraps a list of detailed goods records, and each
 * ProductDetailsBaseData can be turned into the lighter ProductBaseData used by the product and
 * favorite lists, either as a new object or by filling an existing one. ProductListDataJson and
 * FavorProductListDataJson wrap lists of ProductBaseData. GoodPicture holds a full image URL and a
 * thumbnail URL.
 */
using System.Collections.Generic;


namespace ElraNix.DataNotConfuser
{
    /// <summary>
    /// Internal flat product shape, separate from the code/message types below.
    /// </summary>
    class ProductDetailsData : UIData
    {
        //Product Basic Message
        public string productid;
        public string productname;
        public string stock;
        public string price;
        public string vipprice;
        public string brand;
        public string articlenumber;
        public string description;
        //Product IconUrl
        public List<string> producticonurls;
        //Product ImageUrl
        public List<string> productimageurls;
        //Is Favor
        public bool isfavor;
    }

    public class ProductDetailsData2 : UIData
    {
        public string code;
        public string message;
        /// <summary>
        /// Starts as an empty list.
        /// </summary>
        public List<ProductDetailsBaseData> data = new List<ProductDetailsBaseData>();
    }

    public class ProductDetailsBaseData : UIData
    {
        public string goods_name;
        public string goods_number;  //Store count of goods
        public string brand_name;
        public string goods_sn;
        public string goods_id;
        public string model_brief;
        public string shop_price;
        public string user_price;
        public string model_name;
        public string if_collect;
        public string specifications;

        public List<GoodPicture> goods_pictures;


        /// <summary>
        /// Builds a new ProductBaseData. cat_id and goods_number stay null, shop_price comes from
        /// user_price rather than shop_price, and goods_thumb is the first picture's thumbnail, or
        /// null when there are no pictures.
        /// </summary>
        public ProductBaseData getProductBaseData()
        {

            ProductBaseData _data = new ProductBaseData();
            if (goods_id != null)
            {
                _data.goods_id = goods_id;
            }
            _data.specifications = specifications;
            _data.goods_name = goods_name;
            // A record with shop_price 100 and user_price 80 yields shop_price 80.
            _data.shop_price = user_price;
            _data.model_name = model_name;
            _data.if_collect = if_collect;

            if (goods_pictures != null && goods_pictures.Count != 0)
            {
                _data.goods_thumb = goods_pictures[0].thumb_url;
            }

            return _data;
        }


        /// <summary>
        /// Overwrites the caller's object in place, so _data must not be null. A null goods_id or
        /// an empty picture list leaves the existing goods_id or goods_thumb untouched, while the
        /// other copied fields are overwritten even with null.
        /// </summary>
        public void getProductBaseData(ProductBaseData _data)
        {
            
            if (goods_id != null)
            {
                _data.goods_id = goods_id;
            }
            _data.specifications = specifications;
            _data.goods_name = goods_name;
            _data.shop_price = user_price;
            _data.model_name = model_name;
            _data.if_collect = if_collect;

            if (goods_pictures != null && goods_pictures.Count != 0)
            {
                _data.goods_thumb = goods_pictures[0].thumb_url;
            }
        }

    }

    public class ProductListDataJson : UIData
    {
        public string code;
        public string message;
        public ProductListData data;
    }

    public class ProductListData : UIData
    {
        /// <summary>
        /// count is an int here, while total_num stays a string.
        /// </summary>
        public int count;
        public string total_num;
        public List<ProductBaseData> goodslist;
    }
    
    public class FavorProductListData2 : UIData
    {
        public string total_num;
        public List<ProductBaseData> list;
    }

    public class FavorProductListDataJson : UIData
    {
        public string code;
        public string message;
        public FavorProductListData2 data;
    }

    public class ProductBaseData : UIData
    {
        public string cat_id;
        public string goods_id;
        public string goods_name;  // goods name
        public string shop_price;
        public string model_name;
        public string if_collect;
        public string goods_number;
        public string specifications;
        public string goods_thumb;  //thumb url
    }

    public class GoodPicture : UIData
    {
        public string img_url;
        public string thumb_url;
    }
}
