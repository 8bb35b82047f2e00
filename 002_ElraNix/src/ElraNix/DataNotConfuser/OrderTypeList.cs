/*
 * Order list of goods ids and counts, both held as strings.
 */
using System.Collections.Generic;

namespace ElraNix.DataNotConfuser
{
    public class OrderData : UIData
    {
        public List<SingleGoodOrder> order;
    }

    public class SingleGoodOrder : UIData
    {

        public string goods_id;   //rec_id of cart
        public string num;

        /// <summary>
        /// No parameterless constructor is declared, so each entry needs both values.
        /// </summary>
        public SingleGoodOrder(string _id, string _num)
        {
            goods_id = _id;
            num = _num;
        }
    }
}
