/*
 * Drives a paged in-box screen. loadData cancels running coroutines and starts a POST for one page
 * of 15 messages, and the parsed response goes through setUIData, which fills a fixed set of row
 * views and sizes the pager. Read-all, delete-all-read (after a confirm dialog) and delete-one
 * each POST the user id and token, then reload a page through loadData. Every request branches on
 * the response code the same way: 1001 is success, 1002 means empty, 1000 is ignored, and any
 * other code forces a new login.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using BestHTTP;
using LitJson;
using ElraNix.DataNotConfuser;
using System.Collections.Generic;
using System;
using ElraNix.UI;
using MaterialUI;

namespace ElraNix
{
    public class MessageList : UIInterface
    {
        //消息条目列表
        [SerializeField]
        private List<MyMessage> m_szpMyMessage = new List<MyMessage>();
        /// <summary>
        /// Messages per page; sent to the server as page_num and used as the divisor for the page
        /// count.
        /// </summary>
        private const int m_nPageMsgNum = 15;
        //页码
        [SerializeField]
        private UITurnPage m_pTurnPage;
        //scrollrect 用于拉条
        [SerializeField]
        protected ScrollRect m_ScrollRect;
        //message list data
        private MessageListData m_vMessageList;
        //current page num
        private int m_nCurrentPageNum;

        /// <summary>
        /// Set once Start has made the first load, so OnEnable, which runs before Start on first
        /// activation, does not load twice; later re-enables do reload.
        /// </summary>
        private bool m_IsStart;

        /// <summary>
        /// Overwritten by each Awake, so it refers to the last instance awakened.
        /// </summary>
        public static MessageList instance;

        //所有消息已读
        [SerializeField]
        private Button m_OneKeyReadAllButton;

        [SerializeField]
        private Button m_pRemoveAllReadMsgsBtn;

        private void Awake()
        {
            instance = this;
        }
        void Start()
        {
            loadData();
            m_IsStart = true;
            m_OneKeyReadAllButton.onClick.AddListener(OnClickOneKeyRead);
            m_pRemoveAllReadMsgsBtn.onClick.AddListener(OnClickRemoveAllReadMessage);
        }
        private void OnEnable()
        {
            if (m_IsStart)
            {
                loadData();
            }
        }
        private void OnDisable()
        {
            // On closing, the title view's message status is refreshed, but only if that view is
            // currently loaded.
            GameObject titleUIView = PelteVio.GalbevelUIManager.Instance.GetGameObjectByName("TitleUIView");
            if (titleUIView != null)
            {
                titleUIView.GetComponent<TitleUIView>().UpdateMyMsgStatus();
            }
            Debuger.Log("Message List OnDisable!!!");
        }

        /// <summary>
        /// 页码初始化
        /// </summary>
        /// <param name="_page"></param>
        public override void loadData(int _page = 0)
        {
            // Stopping every coroutine on this component means a slower response for an earlier
            // page cannot overwrite this one; it also cancels any pending read-all or delete
            // request.
            StopAllCoroutines();
            // Recorded before the request, so the pager and later reloads use the requested page
            // even though the response arrives later.
            m_nCurrentPageNum = _page;
            StartCoroutine(loadDataThread(_page));
        }

        public override void setUIData(UIData _data)
        {
            Debuger.Log("MessageList setUIDTA");
            // A null payload, sent for response code 1002, closes every row and hides the pager.
            if (_data == null)
            {
                for (int i = 0; i < m_szpMyMessage.Count; ++i)
                {
                    m_szpMyMessage[i].Close();
                }
                m_pTurnPage.gameObject.SetActive(false);
            }
            else if (_data is MessageListData)
            //消息列表
            {
                // Entry i is shown by row i, so the row list must hold at least as many rows as
                // the page has entries; rows past the last entry are closed.
                List<MessageBaseData> msgs = (_data as MessageListData).data.list;
                for (int i = 0; i < msgs.Count; i++)
                {
                    m_szpMyMessage[i].setUIData(msgs[i]);
                }
                for (int i = msgs.Count; i < m_szpMyMessage.Count; ++i)
                {
                    m_szpMyMessage[i].Close();
                }

                try
                {
                    int total_num = 0;

                    // A missing count is logged and left at zero, which returns before the pager
                    // or scroll position is touched.
                    if ((_data as MessageListData).data.count != null)
                    {
                        total_num = int.Parse((_data as MessageListData).data.count);
                    }
                    else
                    {
                        Debuger.LogError("数量有问题，无法查看到~");
                    }


                    // With no messages the method returns here, leaving the pager as it was and
                    // skipping the scroll reset below.
                    if (total_num == 0)
                    {
                        return;
                    }
                    // Ceiling division: 31 messages at 15 per page gives 2 with remainder 1, so 3
                    // pages.
                    int page_zongshu = total_num / m_nPageMsgNum;
                    if (total_num % m_nPageMsgNum != 0)
                    {
                        page_zongshu++;
                    }
                    Debuger.Log("_total_page :" + page_zongshu);
                    m_pTurnPage.gameObject.SetActive(true);
                    // The pager receives the total and the page recorded by loadData.
                    m_pTurnPage.Init(page_zongshu, m_nCurrentPageNum);
                }
                catch (Exception e)
                {
                    // A non-numeric count makes int.Parse throw and lands here; the scroll reset
                    // below still runs.
                    Debuger.LogError(e.ToString());
                }
                // 1 is the top of the scroll range, so each new page starts at its first message.
                m_ScrollRect.verticalNormalizedPosition = 1;
            }
        }

        public IEnumerator loadDataThread(int _page)
        {
            // Posts user id, page index, page size and token, then yields until BestHTTP finishes
            // the request.
            HTTPRequest request = new HTTPRequest(new Uri(UrlManager.GetMessageListUrl()), HTTPMethods.Post);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("page", _page.ToString());
            request.AddField("page_num", m_nPageMsgNum.ToString());
            request.AddField("token", LoginUI.userData.data.token);
            request.Send();
            yield return StartCoroutine(request);
            // With no response the screen is left untouched.
            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("resutl =》" + result);
            Debuger.Log("Request Url: " + UrlManager.GetMessageListUrl());
            if (result != null)
            {
                try
                {
                    // The body is parsed once as the common header to read the code, and parsed
                    // again as the full list type only on success.
                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    if (predata.code.Equals("1000"))
                    {
                    }
                    else if (predata.code.Equals("1001"))
                    {
                        m_vMessageList = JsonMapper.ToObject<MessageListData>(result);
                        setUIData(m_vMessageList);
                    }
                    else if (predata.code.Equals("1002"))
                    {
                        setUIData(null);
                    }
                    else
                    {
                        // Any code other than 1000, 1001 or 1002 ends the session with a re-login
                        // prompt.
                        StaticFunction.ReLogIn("Oops, 帐号在别处登录，请重新登录！");
                    }
                }
                catch (Exception e)
                {
                    // Parse errors, including a missing code field, are only logged.
                    Debuger.Log(e.ToString());
                }
            }
            yield return null;
        }
        /// <summary>
        /// 消息已经全部已读
        /// </summary>
        private void OnClickOneKeyRead()
        {
            StartCoroutine(ReadAllMessageThread());
        }
        /// <summary>
        /// 请求将全部消息设为已读
        /// </summary>
        /// <returns></returns>
        IEnumerator ReadAllMessageThread()
        {
            // Same request pattern as loadDataThread without paging fields; on success a short
            // snackbar is shown and the current page is reloaded so the rows show their new read
            // state.
            HTTPRequest request = new HTTPRequest(new Uri(UrlManager.GetMessageAllReadUrl()), HTTPMethods.Post);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("token", LoginUI.userData.data.token);
            request.Send();
            yield return StartCoroutine(request);
            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("resutl =》" + result);
            Debuger.Log("Request Url: " + UrlManager.GetMessageAllReadUrl());
            if (result != null)
            {
                try
                {
                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    if (predata.code.Equals("1000"))
                    {
                    }
                    else if (predata.code.Equals("1001"))
                    {
                        MaterialUI.SnackbarManager.Show("全部已读", 0.5f, new Color(0 / 255f, 0 / 255f, 0 / 255f, 255 / 255f), new Color(255, 255, 255, 255), 18, string.Empty, delegate ()
                        {
                            Debuger.Log("Action clicked");
                        });
                        //重新加载数据
                        loadData(m_nCurrentPageNum);
                    }
                    else if (predata.code.Equals("1002"))
                    {
                    }
                    else
                    {
                        StaticFunction.ReLogIn("Oops, 帐号在别处登录，请重新登录！");
                    }
                }
                catch (Exception e)
                {
                    Debuger.Log(e.ToString());
                }
            }
        }

        /// <summary>
        /// 回调删除所有已读消息
        /// </summary>
        private void OnClickRemoveAllReadMessage()
        {
            // The confirm dialog is loaded under the main canvas; if it has no TwoCallBacksDialog
            // component it is destroyed at once and nothing is deleted.
            GameObject _window = PelteVio.GalbevelUIManager.Instance.LoadUI("TwoCallBackDialog", UIManager.instance.m_pMainCanvas.transform);
            _window.SetActive(true);
            TwoCallBacksDialog _dialog = _window.GetComponent<TwoCallBacksDialog>();
            if(_dialog == null)
            {
                PelteVio.GalbevelUIManager.Instance.DestoryUI("TwoCallBackDialog", 0f);
                return;
            }
            // Confirm starts the delete request; cancel only destroys the dialog.
            _dialog.SetDialogInfo("是否删除所有已读消息？", RemoveAllReadMessage, CancelRemoveAllReadMessage);
        }

        private void CancelRemoveAllReadMessage()
        {
            PelteVio.GalbevelUIManager.Instance.DestoryUI("TwoCallBackDialog", 0f);
        }

        /// <summary>
        /// 删除所有已读
        /// </summary>
        private void RemoveAllReadMessage()
        {
            StartCoroutine(RemoveAllReadMessageThread());
        }

        IEnumerator RemoveAllReadMessageThread()
        {
            // On success the list is reloaded from page 0 rather than from the current page.
            HTTPRequest request = new HTTPRequest(new Uri(UrlManager.GetRemoveAllReadMsgsUrl()), HTTPMethods.Post);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("token", LoginUI.userData.data.token);
            request.Send();
            yield return StartCoroutine(request);
            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("resutl =》" + result);
            Debuger.Log("Request Url: " + UrlManager.GetRemoveAllReadMsgsUrl());
            if (result != null)
            {
                try
                {
                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    if (predata.code.Equals("1000"))
                    {
                    }
                    else if (predata.code.Equals("1001"))
                    {
                        MaterialUI.SnackbarManager.Show("删除全部已读成功", 0.5f, new Color(0 / 255f, 0 / 255f, 0 / 255f, 255 / 255f), new Color(255, 255, 255, 255), 18, string.Empty, delegate ()
                        {
                            Debuger.Log("Action clicked");
                        });
                        //重新加载数据
                        loadData(0);
                    }
                    else if (predata.code.Equals("1002"))
                    {
                    }
                    else
                    {
                        StaticFunction.ReLogIn("Oops, 帐号在别处登录，请重新登录！");
                    }
                }
                catch (Exception e)
                {
                    Debuger.Log(e.ToString());
                }
            }
        }

        public void RemoveSingleMsg(string _message_id)
        {
            StartCoroutine(RemoveSingleMsgThread(_message_id));
        }

        /// <summary>
        /// After a successful delete, the page to reload depends on the last loaded list: if it
        /// held more than one entry the same page is reloaded, otherwise the page before it, never
        /// below 0. Example: deleting the only message on page 2 loads page 1, and on page 0 it
        /// reloads page 0.
        /// </summary>
        IEnumerator RemoveSingleMsgThread(string _message_id)
        {
            HTTPRequest request = new HTTPRequest(new Uri(UrlManager.GetRemoveSingleMsgUrl()), HTTPMethods.Post);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("token", LoginUI.userData.data.token);
            request.AddField("message_id", _message_id);
            request.Send();
            yield return StartCoroutine(request);
            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("resutl =》" + result);
            Debuger.Log("Request Url: " + UrlManager.GetRemoveSingleMsgUrl());
            if (result != null)
            {
                try
                {
                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    if (predata.code.Equals("1000"))
                    {
                    }
                    else if (predata.code.Equals("1001"))
                    {
                        //重新加载数据
                        loadData(m_vMessageList.data.list.Count > 1 ? m_nCurrentPageNum : Math.Max(0, m_nCurrentPageNum - 1));
                    }
                    else if (predata.code.Equals("1002"))
                    {
                    }
                    else
                    {
                        StaticFunction.ReLogIn("Oops, 帐号在别处登录，请重新登录！");
                    }
                }
                catch (Exception e)
                {
                    Debuger.Log(e.ToString());
                }
            }
        }
    }
}
