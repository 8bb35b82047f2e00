/*
 * Balance history response: data gives a record count, the current balance and one entry per
 * record with money, description, type and time.
 */
using System.Collections.Generic;

namespace ElraNix.DataNotConfuser
{
    public class BalanceListData : UIData
    {
        public string code;
        public string message;
        public CostListData data;
    }

    /// <summary>
    /// Unlike its siblings, CostListData does not derive from UIData.
    /// </summary>
    public class CostListData
    {
        public string count;
        public string balance;
        public List<CostData> list;
    }

    public class CostData : UIData
    {
        public string con_id;
        public string user_id;
        public string money;
        public string desc;
        public string type;
        public string add_time;
    }
}
