/*
 * Recharge info response: data pairs the user's account details with a price rule that holds three
 * tiers, each as two string fields.
 */
namespace ElraNix.DataNotConfuser
{
    /// <summary>
    /// None of the four classes here derives from UIData.
    /// </summary>
    public class RechargeInfoData
    {
        public string code;
        public string message;
        public IntegrateUserMessagePriceRule data;
    }

    public class IntegrateUserMessagePriceRule
    {
        public UserMessage user_mes;
        public PriceRule rule;
    }

    public class UserMessage
    {
        public string user_name;
        public string account_id;
        public string user_id;
        /// <summary>
        /// The balance and all the time fields are strings.
        /// </summary>
        public string balance;
        public string user_type; // month_vip month_vip_free_again month_vip_free_expe year_vip realname_verified
        public string begin_time;
        public string end_time;
        public string expire;
        public string headimg;
        public string default_img;
    }

    public class PriceRule
    {
        public string type_yue_yuan;
        public string type_yue;  // month_value
        public string type_ji_yuan;
        public string type_ji;    // season_value
        public string type_nian_yuan;
        public string type_nian;   // year_value
    }
}
