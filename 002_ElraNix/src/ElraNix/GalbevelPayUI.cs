/*
 * Shows the membership recharge page. On start and on every re-enable it wires its buttons and
 * posts the user's id and token to the member-info endpoint. A 1001 reply is stored in
 * m_RechargeInfoData and fills the name, balance, expiry notice, avatar and price labels. The
 * confirm button checks m_PayType and m_PayPriceType, builds an InputOrderData from the stored
 * prices and posts it to create an order. A 1001 order reply then goes either to the Alipay page
 * in the browser or to a QR code fetch whose reply is passed to GalbevelWXPayUI. m_PayPriceStr
 * carries the chosen price from the click into these later coroutines.
 */
using UnityEngine;
using System.Collections;
using MaterialUI;
using System;
using BestHTTP;
using ElraNix.DataNotConfuser;
using UnityEngine.UI;
using UnityEngine.Events;
using LitJson;

namespace ElraNix
{
    public class GalbevelPayUI : UIInterface
    {

        /// <summary>
        /// Unity calls OnEnable before Start on the first activation, so this flag stops init from
        /// running twice then; every later re-enable runs init again and refetches member info.
        /// </summary>
        bool m_IsStart;

        /// <summary>
        /// Both selections stay NotSet until code outside this class sets them, and
        /// OnClickRechargeButton builds no order while either is NotSet.
        /// </summary>
        public PayType m_PayType = PayType.NotSet;
        public PayPriceType m_PayPriceType = PayPriceType.NotSet;

        [SerializeField]
        Button m_GobackButton;

        [SerializeField]
        Button m_ConfirmRechargButton;

        /// <summary>
        /// Set only by a 1001 reply in LoadPayInfoThread; OnClickRechargeButton reads its rule
        /// prices, so that reply must have arrived before confirm is pressed.
        /// </summary>
        [SerializeField]
        RechargeInfoData m_RechargeInfoData;

        public GalbevelWXPayUI m_GalbevelWXPayUI;
        public GalbevelAlipayUI m_GalbevelAlipayUI;
        public GameObject m_PayListPanel;

        [SerializeField]
        Text m_memberNameText;

        [SerializeField]
        Text m_balanceText;

        [SerializeField]
        Text m_NoticeText;

        [SerializeField]
        Text m_MonthPrice;

        [SerializeField]
        Text m_MemberMonthPrice;

        [SerializeField]
        Text m_SeasonPrice;

        [SerializeField]
        Text m_MemberSeasonPrice;

        [SerializeField]
        Text m_YearPrice;

        [SerializeField]
        Text m_MemberYearPrice;

        [SerializeField]
        Button m_UseAlipayButton;

        [SerializeField]
        Button m_UseWechatButton;

        [SerializeField]
        Image m_UserIcon;

        [SerializeField]
        Image m_WXPayQRCodeImage;

        [SerializeField]
        Button m_ViewPayListButton;

        /// <summary>
        /// Price text of the last confirmed order, set in OnClickRechargeButton before the order
        /// request starts and read by the Alipay and WeChat hand-offs; it starts as "0".
        /// </summary>
        string m_PayPriceStr = "0";


        /// <summary>
        /// Required by UIInterface; this page takes nothing from it and loads its own data over
        /// HTTP.
        /// </summary>
        public override void setUIData(UIData _data)
        {
        }

        void Start()
        {
            m_IsStart = true;
            init();
        }

        void OnEnable()
        {
            if (m_IsStart)
            {
                init();
            }
        }

        void Update()
        {

        }

        void init()
        {
            // Removing before adding keeps one listener per button even though init runs on every
            // re-enable; without the removal each re-enable would stack another handler and one
            // click would start several orders.
            m_ConfirmRechargButton.onClick.RemoveListener(OnClickRechargeButton);
            m_ConfirmRechargButton.onClick.AddListener(OnClickRechargeButton);
            m_ViewPayListButton.onClick.RemoveListener(OnClickViewPayListButton);
            m_ViewPayListButton.onClick.AddListener(OnClickViewPayListButton);
            m_GobackButton.onClick.RemoveListener(OnClickGobackButton);
            m_GobackButton.onClick.AddListener(OnClickGobackButton);
            // Refetches member info each time init runs, so balance and expiry follow the server
            // every time the page is shown.
            StartCoroutine(LoadPayInfoThread());
        }

        void OnClickGobackButton()
        {
            // Back first closes the pay-list panel if it is open, and closes the whole page only
            // when the panel is already hidden.
            if (m_PayListPanel.activeSelf)
            {
                m_PayListPanel.SetActive(false);
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Each part of the page is set in its own try block, so an exception from one part is
        /// logged and the remaining parts are still filled.
        /// </summary>
        public void SetMemberInfo(RechargeInfoData _info)
        {
            try
            {
                // 设置是否会员提示
                if (_info.data.user_mes.user_type.Trim().Equals("0"))
                {
                    // user_type "0" shows the bare name; "1", "2" and "3" prefix it with the
                    // monthly, seasonal or yearly card label; any other value leaves the text as
                    // it was.
                    m_memberNameText.text = _info.data.user_mes.user_name;
                }
                else if (_info.data.user_mes.user_type.Trim().Equals("1"))
                {
                    m_memberNameText.text = string.Format("<color=#83BE3BFF>{0}</color>    {1}", "月卡会员", _info.data.user_mes.user_name);
                }
                else if (_info.data.user_mes.user_type.Trim().Equals("2"))
                {
                    m_memberNameText.text = string.Format("<color=#83BE3BFF>{0}</color>    {1}", "季卡会员", _info.data.user_mes.user_name);
                }
                else if (_info.data.user_mes.user_type.Trim().Equals("3"))
                {
                    m_memberNameText.text = string.Format("<color=#83BE3BFF>{0}</color>    {1}", "年卡会员", _info.data.user_mes.user_name);
                }
            }
            catch (Exception e)
            {
                Debuger.LogError(e.ToString());
            }

            try
            {
                // 设置用户余额
                m_balanceText.text = string.Format("余额 :  <color=#FF5D5DFF><size=24><b>{0}</b></size></color>  元", _info.data.user_mes.balance);
            }
            catch (Exception e)
            {
                Debuger.LogError(e.ToString());
            }

            try
            {
                // 设置到期日提示
                Debuger.Log("UserType is " + _info.data.user_mes.user_type.Trim());
                // Same user_type mapping as above: "0" gets a prompt to buy the yearly card, and
                // the others name their card and show end_time formatted by
                // StaticFunction.GetStringDayTime.
                if (_info.data.user_mes.user_type.Trim().Equals("0"))
                {
                    Debuger.Log("UserType is " + 0);
                    m_NoticeText.text = "现在成为年卡会员，立即享受极致体验!";
                }
                else if (_info.data.user_mes.user_type.Trim().Equals("1"))
                {
                    Debuger.Log("UserType is " + (int)PayPriceType.Month);
                    m_NoticeText.text = string.Format("您现在是{0}会员，VIP将于{1}到期，请知悉！",
                                                                    "月卡",
                                                                    StaticFunction.GetStringDayTime(_info.data.user_mes.end_time));
                }
                else if (_info.data.user_mes.user_type.Trim().Equals("2"))
                {
                    Debuger.Log("UserType is " + (int)PayPriceType.Season);
                    m_NoticeText.text = string.Format("您现在是{0}会员，VIP将于{1}到期，请知悉！",
                                                                    "季卡",
                                                                    StaticFunction.GetStringDayTime(_info.data.user_mes.end_time));
                }
                else if (_info.data.user_mes.user_type.Trim().Equals("3"))
                {
                    Debuger.Log("UserType is " + (int)PayPriceType.Year);
                    m_NoticeText.text = string.Format("您现在是{0}会员，VIP将于{1}到期，请知悉！",
                                                                    "年卡",
                                                                    StaticFunction.GetStringDayTime(_info.data.user_mes.end_time));
                }
            }
            catch (Exception e)
            {
                Debuger.LogError(e.ToString());
            }

            try
            {
                // 设置用户头像
                if (_info.data.user_mes.headimg != null
                    && !_info.data.user_mes.headimg.Equals(string.Empty))
                {
                    // A non-empty headimg is loaded through the mall image URL; a null or empty
                    // one falls back to default_img through the general image URL.
                    m_UserIcon.GetAddComponent<ImageLoader>().loadImage(UrlManager.GetMallImageUrl(_info.data.user_mes.headimg));
                }
                else
                {
                    m_UserIcon.GetAddComponent<ImageLoader>().loadImage(UrlManager.GetImageUrl(_info.data.user_mes.default_img));
                }
            }
            catch (Exception e)
            {
                Debuger.LogError(e.ToString());
            }

            try
            {
                // 设置价格
                m_MonthPrice.text = _info.data.rule.type_yue_yuan;
                // Both price variants of each card are copied as raw strings without parsing; only
                // the *_yuan values are later sent as order_money.
                m_MemberMonthPrice.text = _info.data.rule.type_yue;
                m_SeasonPrice.text = _info.data.rule.type_ji_yuan;
                m_MemberSeasonPrice.text = _info.data.rule.type_ji;
                m_YearPrice.text = _info.data.rule.type_nian_yuan;
                m_MemberYearPrice.text = _info.data.rule.type_nian;
            }
            catch (Exception e)
            {
                Debuger.LogError(e.ToString());
            }
        }

        public IEnumerator LoadPayInfoThread()
        {
            // Uses user_id and token from LoginUI.userData, so login must have completed before
            // this page starts.
            HTTPRequest request = new HTTPRequest(new Uri(UrlManager.GetMemberInfoUrl()), HTTPMethods.Post);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("token", LoginUI.userData.data.token);
            request.Send();
            // Yielding on the request suspends this coroutine until the request finishes.
            yield return StartCoroutine(request);
            // A failed request with no response gives a null result, which the check below ends on.
            string result = request.Response != null ? request.Response.DataAsText : null;

            Debuger.Log("resutl =》" + result);
            Debuger.Log("Request Url: " + UrlManager.GetMemberInfoUrl());

            if (result == null)
            {
                yield break;
            }

            try
            {
                // The reply is parsed twice: first as PreUIData to read code, then, only for 1001,
                // as RechargeInfoData; other codes change nothing and a parse error is only
                // logged.
                PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                if (predata.code.Equals("1000"))
                {
                }
                else if (predata.code.Equals("1001"))
                {
                    m_RechargeInfoData = JsonMapper.ToObject<RechargeInfoData>(result);
                    SetMemberInfo(m_RechargeInfoData);
                }
                else if (predata.code.Equals("1002"))
                {
                }
                else if (predata.code.Equals("1003"))
                {
                }
            }
            catch (Exception e)
            {
                Debuger.Log(e.ToString());
            }

            yield return null;
        }

        void OnClickRechargeButton()
        {
            // The checks run in this order, so with nothing chosen the user is asked for the
            // payment method first.
            if (m_PayType == PayType.NotSet)
            {
                DialogManager.ShowAlert("请选择支付的方式", "注意!", MaterialIconHelper.GetRandomIcon());
                return;
            }

            if (m_PayPriceType == PayPriceType.NotSet)
            {
                DialogManager.ShowAlert("请选择确认充值类型", "注意!", MaterialIconHelper.GetRandomIcon());
                return;
            }

            InputOrderData _inputOrderData = new InputOrderData();
            // pay_type is "1" for Alipay and "2" for WeChat; CreateOrderThread later branches on
            // the same values as they come back in the reply.
            if (m_PayType == PayType.Alipay)
            {
                _inputOrderData.pay_type = "1";
            }
            else if (m_PayType == PayType.Wechatpay)
            {
                _inputOrderData.pay_type = "2";
            }

            // Month, Season and Year map to order_type 4, 5 and 6, each sending its *_yuan price
            // as order_money and keeping it in m_PayPriceStr; for example Season with type_ji_yuan
            // "90" sends order_type "5" and order_money "90".
            if (m_PayPriceType == PayPriceType.Month)
            {
                _inputOrderData.order_type = "4";
                _inputOrderData.order_money = m_RechargeInfoData.data.rule.type_yue_yuan;
                _inputOrderData.order_name = "月卡充值";
                m_PayPriceStr = m_RechargeInfoData.data.rule.type_yue_yuan;
            }
            else if (m_PayPriceType == PayPriceType.Season)
            {
                _inputOrderData.order_type = "5";
                _inputOrderData.order_money = m_RechargeInfoData.data.rule.type_ji_yuan;
                _inputOrderData.order_name = "季卡充值";
                m_PayPriceStr = m_RechargeInfoData.data.rule.type_ji_yuan;
            }
            else if (m_PayPriceType == PayPriceType.Year)
            {
                _inputOrderData.order_type = "6";
                _inputOrderData.order_money = m_RechargeInfoData.data.rule.type_nian_yuan;
                _inputOrderData.order_name = "年卡充值";
                m_PayPriceStr = m_RechargeInfoData.data.rule.type_nian_yuan;
            }

            StartCoroutine(CreateOrderThread(_inputOrderData));
        }

        IEnumerator CreateOrderThread(InputOrderData _inputOrderData)
        {
            // Sends token, user_id and the four order fields built by OnClickRechargeButton; the
            // next step is chosen from pay_type in the reply, not from m_PayType.
            HTTPRequest request = new HTTPRequest(new Uri(UrlManager.GetCreateOrderUrl()), HTTPMethods.Post);
            request.AddField("token", LoginUI.userData.data.token);
            request.AddField("user_id", LoginUI.userData.data.user_id);

            request.AddField("order_type", _inputOrderData.order_type);
            request.AddField("pay_type", _inputOrderData.pay_type);
            request.AddField("order_money", _inputOrderData.order_money);
            request.AddField("order_name", _inputOrderData.order_name);
            request.Send();
            yield return StartCoroutine(request);
            string result = request.Response != null ? request.Response.DataAsText : null;

            Debuger.Log("CreateOrderThread resutl =》" + result);
            Debuger.Log("Url: " + UrlManager.GetCreateOrderUrl());

            if (result == null)
            {
                yield break;
            }

            try
            {
                PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                if (predata.code.Equals("1000"))
                {
                }
                else if (predata.code.Equals("1001"))
                {
                    CreateOrderData createOrderData = JsonMapper.ToObject<CreateOrderData>(result);
                    // Alipay orders open a browser page and WeChat orders first fetch a QR code;
                    // any other pay_type is only logged.
                    if (createOrderData.data.pay_type.Equals("1"))
                    {
                        StartCoroutine(OpenAlipayPageThread(createOrderData));
                    }
                    else if (createOrderData.data.pay_type.Equals("2"))
                    {
                        Debuger.LogError("这里需要转移到微信支付页面！！");
                        StartCoroutine(FetchWXPayQRCodeThread(createOrderData));
                    }
                    else
                    {
                        Debuger.LogError("createOrderData pay_type error!");
                    }
                }
                else if (predata.code.Equals("1002"))
                {
                }
                else if (predata.code.Equals("1009"))
                {
                }
            }
            catch (Exception e)
            {
                Debuger.Log(e.ToString());
            }

            yield return null;
        }

        IEnumerator OpenAlipayPageThread(CreateOrderData _createOrderData)
        {
            // Opens the Alipay page for this order number in the system browser, then passes the
            // number, m_PayPriceStr and this page's GameObject to the Alipay page.
            Application.OpenURL(UrlManager.GetAlipayUrl(_createOrderData.data.order_number));
            m_GalbevelAlipayUI.SetValue(_createOrderData.data.order_number, m_PayPriceStr, this.gameObject);
            yield return null;
        }

        IEnumerator FetchWXPayQRCodeThread(CreateOrderData _createOrderData)
        {
            // Posts only the order number; the whole reply text is passed on unparsed, and
            // GalbevelWXPayUI uses it as the address of the QR image.
            HTTPRequest request = new HTTPRequest(new Uri(UrlManager.GetQRCodePayUrl()), HTTPMethods.Post);
            request.AddField("order_number", _createOrderData.data.order_number);
            request.Send();
            yield return StartCoroutine(request);
            string result = request.Response != null ? request.Response.DataAsText : null;

            Debuger.Log("FetchWXPayQRCodeThread resutl =》" + result);
            Debuger.Log("Url: " + UrlManager.GetQRCodePayUrl());

            if (result == null)
            {
                yield break;
            }

            // GalbevelWXPayUI.SetValue hides this page's GameObject, which stops this coroutine,
            // so nothing placed after this call is certain to run.
            m_GalbevelWXPayUI.SetValue(_createOrderData.data.order_number, m_PayPriceStr, result, this.gameObject);
            yield return new WaitForFixedUpdate();
        }

        void OnClickViewPayListButton()
        {
            // Only opens the panel; the back button closes it again.
            m_PayListPanel.SetActive(true);
        }
    }
}
