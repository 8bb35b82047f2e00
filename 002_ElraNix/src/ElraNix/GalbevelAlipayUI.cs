/*
 * Shows a payment-waiting panel for a submitted order and lets the user either confirm payment or
 * cancel. SetValue has to run first: it stores the order number, fills the texts, shows this panel
 * and hides the panel that called it. The "already paid" button starts a coroutine that asks the
 * server for the order status through APIConnection. While the order is unpaid it shows a notice
 * and checks again every 3 seconds. A paid or failed status hides the panel after a notice. The
 * cancel button asks for confirmation and hides the panel only if the user confirms.
 */
using BestHTTP;
using LitJson;
using MaterialUI;
using ElraNix.DataNotConfuser;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ElraNix
{
    public class GalbevelAlipayUI : MonoBehaviour
    {
        public Text m_PriceText;
        public Text m_OrderNumberText;

        [SerializeField]
        private Button m_CancelPayButton;

        [SerializeField]
        private Button m_AlreadyPayButton;

        /// <summary>
        /// Order number saved by SetValue and read by CheckPayStatus; it stays null if the paid
        /// button is pressed before SetValue runs.
        /// </summary>
        private string m_order;

        // Use this for initialization
        private void Start()
        {
            // Listeners are attached once, in Start.
            m_CancelPayButton.onClick.AddListener(CheckCancelPay);
            m_AlreadyPayButton.onClick.AddListener(CheckPayStatus);
        }

        /// <summary>
        /// 传入本次订单信息
        /// </summary>
        /// <param name="_order">本次订单号</param>
        /// <param name="_price">价格</param>
        /// <param name="_obj">当前的界面</param>
        /// <param name="_seller">店铺名称</param>
        public void SetValue(string _order, string _price, GameObject _obj, string _seller = "示例店铺")
        {
            m_order = _order;
            m_OrderNumberText.text = string.Format("您的订单已经提交成功，请记住您的订单号:{0}", _order);
            m_PriceText.text = _price;

            gameObject.SetActive(true);
            // The caller's panel is hidden so that only the payment panel stays visible.
            _obj.SetActive(false);
        }

        private IEnumerator TrackPayProcess(string _order)
        {
            // data is created in advance because CheckOrderStatusThread fills fields on the object
            // it is given; the call is awaited before code is read.
            PayOrderResult result = new PayOrderResult();
            result.data = new OrderStatus();
            yield return StartCoroutine(APIConnection.instance.CheckOrderStatusThread(_order, result));
            // status is read only when the reply code is "1001"; any other code shows the
            // connection error branch.
            if (result.code.Equals("1001"))
            {
                if (result.data.status.Equals("0"))
                {
                    SnackbarManager.Show("亲，还没有支付哦！", 2f, new Color(0, 0, 0, 1), new Color(255, 255, 255, 255), 18, string.Empty, () =>
                    {
                        Debuger.Log("Action clicked");
                    });
                    // Unpaid: waits 3 seconds, then runs a nested copy of this coroutine, so
                    // polling goes on until another status arrives. A status other than "0", "1"
                    // or "2" ends it without a notice.
                    yield return new WaitForSeconds(3);
                    yield return StartCoroutine(TrackPayProcess(_order));
                }
                else if (result.data.status.Equals("1"))
                {
                    SnackbarManager.Show("支付成功！", 2f, new Color(0, 0, 0, 1), new Color(255, 255, 255, 255), 18, string.Empty, () =>
                    {
                        Debuger.Log("Action clicked");
                    });
                    yield return new WaitForSeconds(3);
                    gameObject.SetActive(false);
                }
                else if (result.data.status.Equals("2"))
                {
                    SnackbarManager.Show("支付失败，请重新下单！", 2f, new Color(0, 0, 0, 1), new Color(255, 255, 255, 255), 18, string.Empty, () =>
                    {
                        Debuger.Log("Action clicked");
                    });
                    yield return new WaitForSeconds(2);
                    gameObject.SetActive(false);
                }
            }
            else
            {
                SnackbarManager.Show("连接错误！", 1f, new Color(0, 0, 0, 1), new Color(255, 255, 255, 255), 18, string.Empty, () =>
                {
                    Debuger.Log("Action clicked");
                });
                yield return StartCoroutine(APIConnection.instance.CheckOrderStatusThread(_order, result));
            }
            yield return new WaitForSeconds(3);
            yield return null;
        }

        private void CheckCancelPay()
        {
            // Confirming hides the panel. The second button's action is empty, so choosing to
            // continue paying leaves the panel open.
            DialogManager.ShowAlert("亲，确定要取消支付么？",
                                    () =>
                                    {
                                        gameObject.SetActive(false);
                                    },
                                    "确认", string.Empty, MaterialIconHelper.GetRandomIcon(), () =>
                                    {

                                    }, "继续支付");
        }

        private void CheckPayStatus()
        {
            // Each click starts its own poll, so repeated clicks run several polls side by side.
            StartCoroutine(TrackPayProcess(m_order));
        }
    }
}
