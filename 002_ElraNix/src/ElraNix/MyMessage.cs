using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using BestHTTP;
using LitJson;
using ElraNix.DataNotConfuser;

namespace ElraNix
{
    /// <summary>
    /// 消息条目: one row of the MessageList pool. Shows the title, the date, the content and an
    /// unread mark; clicking the row asks the server for the message's details (which marks it
    /// read there) and shows them, the delete button removes the message through MessageList.
    /// </summary>
    public class MyMessage : UIInterface
    {
        [SerializeField]
        private Text m_TitleText;
        [SerializeField]
        private Text m_TimeText;
        [SerializeField]
        private Text m_ContentText;
        //未读标记
        [SerializeField]
        private GameObject m_NotReadMark;
        //查看详情
        [SerializeField]
        private Button m_OpenButton;
        //删除该消息
        [SerializeField]
        private Button m_DeleteButton;

        private MessageBaseData m_MessageData;

        void Awake()
        {
            if (m_OpenButton != null)
            {
                m_OpenButton.onClick.AddListener(OnClickOpenMessage);
            }
            if (m_DeleteButton != null)
            {
                m_DeleteButton.onClick.AddListener(OnClickDeleteMessage);
            }
        }

        /// <summary>
        /// Fills the row from a MessageBaseData and shows it; other data is ignored.
        /// is_read "1" is read, anything else shows the unread mark.
        /// </summary>
        public override void setUIData(UIData _data)
        {
            if (!(_data is MessageBaseData))
            {
                return;
            }
            StopAllCoroutines();
            m_MessageData = _data as MessageBaseData;
            if (m_TitleText != null)
            {
                m_TitleText.text = m_MessageData.msgTitle;
            }
            if (m_TimeText != null)
            {
                m_TimeText.text = StaticFunction.GetStringDayTime(m_MessageData.add_time);
            }
            if (m_ContentText != null)
            {
                m_ContentText.text = m_MessageData.content;
            }
            SetReadState(m_MessageData.is_read != null && m_MessageData.is_read.Trim().Equals("1"));
            gameObject.SetActive(true);
        }

        /// <summary>
        /// 隐藏该条目: the row is hidden and forgets its message until the next setUIData.
        /// </summary>
        public void Close()
        {
            StopAllCoroutines();
            m_MessageData = null;
            gameObject.SetActive(false);
        }

        private void SetReadState(bool _isRead)
        {
            if (m_NotReadMark != null)
            {
                m_NotReadMark.SetActive(!_isRead);
            }
        }

        private void OnClickOpenMessage()
        {
            if (m_MessageData == null)
            {
                return;
            }
            StopAllCoroutines();
            StartCoroutine(LoadMessageDetailThread(m_MessageData));
        }

        private void OnClickDeleteMessage()
        {
            if (m_MessageData == null)
            {
                return;
            }
            if (MessageList.instance == null)
            {
                Debuger.LogError("MessageList.instance is null!");
                return;
            }
            MessageList.instance.RemoveSingleMsg(m_MessageData.message_id);
        }

        /// <summary>
        /// 请求消息详情. Code 1001 shows the content and marks the row read, 1000 and 1002 leave
        /// it as it is, any other code forces a new login.
        /// </summary>
        IEnumerator LoadMessageDetailThread(MessageBaseData _message)
        {
            HTTPRequest request = new HTTPRequest(new Uri(UrlManager.GetMessageDetailsUrl()), HTTPMethods.Post);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("token", LoginUI.userData.data.token);
            request.AddField("message_id", _message.message_id);
            request.Send();
            yield return StartCoroutine(request);
            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("resutl =》" + result);
            Debuger.Log("Request Url: " + UrlManager.GetMessageDetailsUrl());
            if (result != null)
            {
                try
                {
                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    if (predata.code.Equals("1000"))
                    {
                        Debuger.LogError("MyMessage,提交的数据错误！");
                    }
                    else if (predata.code.Equals("1001"))
                    {
                        MessageDetailData _detail = JsonMapper.ToObject<MessageDetailData>(result);
                        if (_detail.data != null && _detail.data.content != null)
                        {
                            _message.content = _detail.data.content;
                            if (m_ContentText != null)
                            {
                                m_ContentText.text = _detail.data.content;
                            }
                        }
                        //已读
                        _message.is_read = "1";
                        SetReadState(true);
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
            yield return null;
        }
    }
}
