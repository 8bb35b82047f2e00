/*
 * Order responses: creating an order returns its number and pay type, and paying returns a status
 * string, each inside a code/message envelope.
 */
namespace ElraNix.DataNotConfuser
{
    public class CreateOrderData
    {
        public string code;
        public string message;
        public ReceiveOrderData data;
    }

    public class ReceiveOrderData
    {
        public string order_number;
        public string pay_type;
    }
    public class PayOrderResult
    {
        public string code;
        public string message;
        public OrderStatus data;
    }

    public class OrderStatus
    {
        public string status;
    }
}
