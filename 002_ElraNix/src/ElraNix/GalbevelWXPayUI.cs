/*
 * Shows the WeChat QR payment page for one order and follows its payment status. GalbevelPayUI
 * calls SetValue, which fills in the order number, seller and price, shows this page, hides the
 * caller and starts loading the QR image from the given address. Polling of the order status
 * through APIConnection starts only after a texture has been decoded, and it continues until the
 * order is reported paid or failed, when the page hides itself. Hiding the page, whether from
 * cancel or from the poll, stops its coroutines and so ends polling.
 */
using UnityEngine;
using System.Collections;
using BestHTTP;
using System;
using UnityEngine.UI;
using MaterialUI;
using ElraNix.DataNotConfuser;
using UnityEngine.Events;
using LitJson;

namespace ElraNix
{
    public class GalbevelWXPayUI : MonoBehaviour
    {
        public Image m_WXQRPayImage;
        public Text m_PriceText;
        public Text m_PriceText2;
        public Text m_SellerNameText;
        public Text m_OrderNumberText;

        [SerializeField]
        Button m_CancelPayButton;

        /// <summary>
        /// Order number kept for the status poll, which starts later from the image coroutine.
        /// </summary>
        string m_order;

        void Start()
        {
            // Added once in Start, so showing the page again does not stack another listener.
            m_CancelPayButton.onClick.AddListener(CheckCancelPay);
        }

        /// <summary>
        /// _seller falls back to the sample-shop label when the caller gives none.
        /// </summary>
        public void SetValue(string _order, string _price, string _url, GameObject _obj, string _seller = "示例商城")
        {
            m_order = _order;
            m_OrderNumberText.text = string.Format("订单号码：<color=#83BE3BFF>{0}</color>", _order);
            m_SellerNameText.text = _seller;
            m_PriceText.text = _price;
            m_PriceText2.text = _price;
            // The page is activated before StartCoroutine because Unity cannot start a coroutine
            // on an inactive GameObject; the caller is hidden only after the load has started.
            this.gameObject.SetActive(true);
            StartCoroutine(FetchWXPayQRCodeThread(_url));
            _obj.SetActive(false);
        }

        IEnumerator FetchWXPayQRCodeThread(string _url)
        {
            // Waits one frame after the page is shown before sending the request.
            yield return null;

            HTTPRequest request = new HTTPRequest(new Uri(_url));
            // Lets BestHTTP serve the image from its cache.
            request.DisableCache = false;
            request.Send();
            yield return StartCoroutine(request);
            HTTPResponse response = request.Response;
            switch (request.State)
            {
                // The request finished without any problem.
                case HTTPRequestStates.Finished:
                    // Finished means only that a response arrived; a non-success status or a body
                    // that does not decode shows the imageloaderror sprite from Resources instead.
                    if (response.IsSuccess)
                    {
                        Texture2D tex = response.DataAsTexture2D;

                        if (tex == null)
                        {
                            m_WXQRPayImage.sprite = Resources.Load<Sprite>("imageloaderror");
                        }
                        else
                        {
                            m_WXQRPayImage.type = Image.Type.Simple;
                            // The sprite covers the whole texture with its pivot at the lower-left
                            // corner; polling starts only on this path, so a failed image never
                            // tracks the payment.
                            m_WXQRPayImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
                            yield return StartCoroutine(TrackPayProcess(m_order));
                        }

                    }
                    else
                    {
                        m_WXQRPayImage.sprite = Resources.Load<Sprite>("imageloaderror");
                        Debuger.Log("Load Image Error, Url: " + _url);
                    }
                    break;
                // The error states are only logged; the page stays open with no QR image and no
                // polling.
                case HTTPRequestStates.Error:
                    Debuger.LogError("Request Finished with Error! " + (request.Exception != null ? (request.Exception.Message + "\n" + request.Exception.StackTrace) : "No Exception"));
                    break;
                case HTTPRequestStates.Aborted:
                    Debuger.LogWarning("Request Aborted!, Load: " + _url);
                    break;
                case HTTPRequestStates.ConnectionTimedOut:
                    Debuger.LogError("Connection Timed Out!, Load: " + _url);
                    break;
                case HTTPRequestStates.TimedOut:
                    Debuger.LogError("Processing the request Timed Out!, Load: " + _url);
                    break;
            }

            yield return null;
        }

        /// <summary>
        /// Recursive poll: status "0" waits 3 s and checks again, status "1" shows success and
        /// closes the page after 3 s, and status "2" shows the failure and closes it after 2 s.
        /// Polling stops when the page is hidden, because its coroutines stop with it.
        /// </summary>
        IEnumerator TrackPayProcess(string _order)
        {
            // A new result with its data object is created on each call and passed to
            // CheckOrderStatusThread, and the code and status read below come from it.
            PayOrderResult result = new PayOrderResult();
            result.data = new OrderStatus();

            yield return StartCoroutine(APIConnection.instance.CheckOrderStatusThread(_order, result));
            if (result.code.Equals("1001"))     // 查询成功
            {
                if (result.data.status.Equals("0"))     // 暂时没有支付，需要继续查询
                {
                    yield return new WaitForSeconds(3);
                    yield return StartCoroutine(TrackPayProcess(_order));
                }
                else if (result.data.status.Equals("1"))
                {
                    SnackbarManager.Show("支付成功！", 2, new Color(0, 0, 0, 1), new Color(255, 255, 255, 255), 18, string.Empty, () => { Debuger.Log("Action clicked"); });
                    yield return new WaitForSeconds(3);
                    this.gameObject.SetActive(false);
                }
                else if (result.data.status.Equals("2"))
                {
                    SnackbarManager.Show("支付失败，请重新下单！", 2, new Color(0, 0, 0, 1), new Color(255, 255, 255, 255), 18, string.Empty, () => { Debuger.Log("Action clicked"); });
                    yield return new WaitForSeconds(2);
                    this.gameObject.SetActive(false);
                }
            }
            else
            {
                // On any code other than 1001 it shows a connection error, queries once more
                // without reading the answer, and this call ends after the final wait, so polling
                // stops while the page stays open.
                SnackbarManager.Show("连接错误！", 1, new Color(0, 0, 0, 1), new Color(255, 255, 255, 255), 18, string.Empty, () => { Debuger.Log("Action clicked"); });
                yield return StartCoroutine(APIConnection.instance.CheckOrderStatusThread(_order, result));
            }
            yield return new WaitForSeconds(3);
            yield return null;
        }

        private void CheckCancelPay()
        {
            // Confirming hides the page, which also stops a running poll; the other button leaves
            // the page as it is.
            DialogManager.ShowAlert("亲，确定要取消支付么？", () =>
            {
                gameObject.SetActive(false);
            }, "确认", string.Empty, MaterialIconHelper.GetRandomIcon(), () =>
            {
                // Nothing to do here :(
            }, "继续支付");
        }

    }
}
