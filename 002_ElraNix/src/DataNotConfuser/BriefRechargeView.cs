/*
 * Fills a recharge order panel from a RechargeData object passed to setUIData. Codes for order
 * type, payment type and status are mapped to display labels, and timestamps in seconds are turned
 * into local date strings. If filling throws, for example on a non-numeric timestamp, the error is
 * logged and every field shows "---" instead. The panel is activated only when filling succeeds.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using ElraNix;
using ElraNix.DataNotConfuser;

namespace DataNotConfuser {
    public class BriefRechargeView : UIInterface {
        /// <summary>
        /// Set before any field is filled, so it keeps the last data passed in even when filling
        /// fails.
        /// </summary>
        private RechargeData basedata;
        [SerializeField] private Text m_OrderNumberText;//充值订单号；
        [SerializeField] private Text m_OrderAmountText;
        [SerializeField] private Text m_OrderDescText;
        [SerializeField] private Text m_OrderTypeText;
        [SerializeField] private Text m_PayTypeText;
        [SerializeField] private Text m_AddOrderTimeText;
        [SerializeField] private Text m_CompleteOrderTimeText;
        [SerializeField] private Text m_PayStatusText;
        [SerializeField] private Text m_ThirdPayOrderNumberText;

        public void Start() {
            
        }
        public override void setUIData(UIData _data) {
            if (_data is RechargeData) {
                SetRechargeData(_data as RechargeData);
            } else {
                Debuger.LogError("_data is not RechargeData!!!");
            }
        }

        private void SetRechargeData(RechargeData _rechargeData) {
            basedata = _rechargeData;
            try {
                m_OrderNumberText.text = _rechargeData.order_number;
                m_OrderAmountText.text = _rechargeData.order_money;
                m_OrderDescText.text = _rechargeData.order_name;
                m_OrderTypeText.text = GetOrderType(_rechargeData.order_type);
                // 支付方式（1支付宝2微信）
                m_PayTypeText.text = GetPayType(_rechargeData.pay_type);
                m_AddOrderTimeText.text = GetFormatTime(_rechargeData.add_time);
                m_CompleteOrderTimeText.text = GetFormatTime(_rechargeData.end_time);
                m_PayStatusText.text = GetOrderStatus(_rechargeData.status);//划分状态信息
                m_ThirdPayOrderNumberText.text = _rechargeData.alipay_trade_no;
                // Reached only when every field was filled; after an exception the panel's active
                // state stays as it was.
                gameObject.SetActive(true);
            } catch (Exception e) {
                // A failure partway through leaves the earlier fields set, so all nine are
                // overwritten with the same placeholder.
                Debuger.LogError(e.ToString());
                string defaultContent = "---";
                m_OrderNumberText.text = defaultContent;
                m_OrderAmountText.text = defaultContent;
                m_OrderDescText.text = defaultContent;
                m_OrderTypeText.text = defaultContent;//划分消费类型
                                                      // 支付方式（1支付宝2微信）
                m_PayTypeText.text = defaultContent;
                m_AddOrderTimeText.text = defaultContent;
                m_CompleteOrderTimeText.text = defaultContent;
                m_PayStatusText.text = defaultContent;//划分状态信息
                m_ThirdPayOrderNumberText.text = defaultContent;

            }
        }
        /// <summary>
        /// Null and any code other than "1" or "2" both give the placeholder, so a new payment code
        /// shows "---" until it is mapped here.
        /// </summary>
        private string GetPayType(string _temp) {
            if (_temp==null) {
                return "---";
            }
            if (_temp.Equals("1")) return "支付宝";
            if (_temp.Equals("2")) return "微信";
            return "---";
        }
        //划分消费类型
        //pay_type	int		支付方式（1支付宝2微信）
        //status	int		订单状态（0待付款1已完成2付款失败）
        private string GetOrderType(string _temp) {
            if (_temp == null) {
                return "---";
            }
            if (_temp.Equals("1")) return "账户充值";
            if (_temp.Equals("2")) return "效果图";
            if (_temp.Equals("3")) return "全景图";
            if (_temp.Equals("4")) return "Vip充值（月卡）";
            if (_temp.Equals("5")) return "Vip充值（季卡）";
            if (_temp.Equals("6")) return "Vip充值（年卡）";
            if (_temp.Equals("7")) return "设计方案保存";
            return "---";
        }

        /// <summary>
        /// Only "0", "1" and "2" are mapped; null or any other code gives "---".
        /// </summary>
        private string GetOrderStatus(string _temp) {
            if (_temp == null) {
                return "---";
            }
            if (_temp.Equals("0")) return "未付款";
            if (_temp.Equals("1")) return "付款成功";
            if (_temp.Equals("2")) return "付款失败";
            return "---";
        }

        private string GetFormatTime(string timeStamp) {
            if (timeStamp==null) {
                return "---";
            }
            // The Unix epoch is converted to local time, so the result is shown in the machine's
            // time zone.
            DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            // Appending seven zeros multiplies the seconds by 10,000,000, the number of
            // 100-nanosecond ticks in a second; "60" becomes 600000000 ticks, one minute after the
            // epoch. A non-numeric value, or one too long for a long, throws here and is handled
            // by the catch in SetRechargeData.
            long lTime = long.Parse(timeStamp + "0000000");
            TimeSpan toNow = new TimeSpan(lTime);
            return dtStart.Add(toNow).ToString("yyyy-MM-dd HH:mm:ss");
        }

    }
}
