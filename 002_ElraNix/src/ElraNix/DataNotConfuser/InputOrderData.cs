namespace ElraNix.DataNotConfuser
{
    /// <summary>
    /// Request body for creating an order; every value is sent as a string.
    /// </summary>
    public class InputOrderData
    {
        public string order_type;   // 1 - the order of points, 2 - package order, 3 - light order
        public string order_name;   // the name of order
        public string pay_type;
        public string order_money;  // value of the order
    }
}
