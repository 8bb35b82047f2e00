/*
 * Recharge history response: a count string plus one record per order, holding ids, order number,
 * name, money, pay and order type, times, status and a trade number.
 */
using System.Collections.Generic;

namespace ElraNix.DataNotConfuser
{
    public class RechargeRecordData : UIData
    {
        public string code;
        public string message;
        public RechargeListData data;
    }

    

    public class RechargeListData : UIData
    {
        public string count;
        public List<RechargeData> list;
    }

    public class RechargeData: UIData
    {
        public string order_id;
        public string user_id;
        public string order_number;
        public string order_name;
        public string order_money;
        public string pay_type;
        public string order_type;
        public string add_time;
        public string end_time;
        public string status;
        public string alipay_trade_no;
    }
}
