/*
 * Order request listing goods ids and quantities.
 */
using System.Collections.Generic;

namespace ElraNix.DataNotConfuser
{
    public class OneKeyOrderData
    {

        /// <summary>
        /// Created empty, so entries can be added right away.
        /// </summary>
        public List<SingleOrderData> order = new List<SingleOrderData>();


    }

    public class SingleOrderData
    {
        public string goods_id;
        public string num;
    }

}
