/*
 * Category tree response: data.list holds the top-level categories, each with an id, a name and
 * its children in cat_id.
 */
using System.Collections.Generic;

namespace ElraNix.DataNotConfuser
{
    public class ProductCategoryData : UIData
    {
        public string code;
        public string message;
        public ProductCateList data;
    }

    public class ProductCate : UIData
    {
        public string id;
        public string name;
        public List<MinimumCate> cat_id;
    }

    public class ProductCateList : UIData
    {
        public List<ProductCate> list;
    }

    public class MinimumCate : UIData
    {
        public string id;
        public string name;
        public string cat_desc;
        /// <summary>
        /// cat_id is a list of MinimumCate, so the tree can nest to any depth.
        /// </summary>
        public List<MinimumCate> cat_id;
    }
}
