using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using ElraNix.DataNotConfuser;
using MaterialUI;
using PelteVio;
using LitJson;



namespace ElraNix
{
    /// <summary>
    /// Title bar showing the user's icon and name and a mark for unread messages.
    /// </summary>
    public class TitleUIView : MonoBehaviour
    {
        /// <summary>
        /// Static, so the last unread count fetched is visible to other screens without a reference
        /// to this view.
        /// </summary>
        public static int m_iNotReadMsgNumber = 0;

        [SerializeField]
        Image m_pUserIconImage;

        [SerializeField]
        Text m_pUserNickNameText;

        [SerializeField]
        GameObject m_pNoticeMark;

        private bool m_bIsInit;

        /// <summary>
        /// Registers with the UI manager and marks the view ready, so OnEnable only refreshes after
        /// the first Start.
        /// </summary>
        public void Start()
        {
            GalbevelUIManager.Instance.AddUI("TitleUIView", this.gameObject);
            m_bIsInit = true;
        }

        /// <summary>
        /// Skipped on the first enable, which comes before Start; later enables refresh the unread
        /// mark.
        /// </summary>
        public void OnEnable()
        {
            if (m_bIsInit)
            {
                UpdateMyMsgStatus();
            }
        }

        /// <summary>
        /// Fills icon and name from login data and then refreshes the unread mark; null data is
        /// logged and ignored.
        /// </summary>
        public void SetUserData(LoginData _data)
        {
            if (_data == null)
            {
                Debuger.LogError("LoginData is null!");
                return;
            }

            ImageLoader tempLoader = m_pUserIconImage.GetAddComponent<ImageLoader>();
            // headimg takes priority; default_img is tried only when headimg is non-null but
            // blank, so a null headimg loads no icon.
            if (_data.data.headimg != null)
            {
                if (!_data.data.headimg.Trim().Equals(string.Empty))
                {
                    tempLoader.loadImage(UrlManager.GetMallImageUrl(_data.data.headimg));
                }
                else if (_data.data.default_img != null && !_data.data.default_img.Trim().Equals(string.Empty))
                {
                    tempLoader.loadImage(UrlManager.GetImageUrl(_data.data.default_img));
                }
            }
            // Padded with a space on each side.
            m_pUserNickNameText.text = " " + _data.data.user_name + " ";

            UpdateMyMsgStatus();

        }

        /// <summary>
        /// StartCoroutine returns before the request runs, so this catch sees only errors raised
        /// when starting it.
        /// </summary>
        public void UpdateMyMsgStatus()
        {
            try
            {
                StartCoroutine(loadUnreadMesgStatus());
            }
            catch (System.Exception e)
            {
                Debuger.LogError(e.ToString());
            }
        }

        /// <summary>
        /// Requests the first page of ten messages only to read the no_read total from the
        /// response.
        /// </summary>
        public IEnumerator loadUnreadMesgStatus()
        {
            // Prepare POST data
            BestHTTP.HTTPRequest request = new BestHTTP.HTTPRequest(new System.Uri(UrlManager.GetMessageListUrl()),
                                                   BestHTTP.HTTPMethods.Post);

            // Add some fields to the form, it's entirely the same as adding fields to a Dictionary.
            // To add binary(byte[]) data check the BestHTTP.HTTPRequest.AddBinaryData function.
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("page", "0");
            request.AddField("page_num", "10");
            request.AddField("token", LoginUI.userData.data.token);
            request.Send();

            yield return StartCoroutine(request);

            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("resutl =》" + result);
            Debuger.Log("Request Url: " + UrlManager.GetMessageListUrl());

            if (result != null)
            {
                try
                {
                    /// 检查获取获取消息回来的信息有无错误
                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    // Code 1000 means bad parameters, 1001 carries the count, 1002 means no
                    // messages, and any other code forces a fresh login.
                    if (predata.code.Equals("1000"))
                    {
                        Debuger.LogError("Failed to Get My Msg List with wrong parameters!");
                    }
                    else if (predata.code.Equals("1001"))
                    {
                        MessageListData messageList = JsonMapper.ToObject<MessageListData>(result);
                        // int.Parse throws on a missing or non-numeric no_read; the catch below
                        // then leaves both the count and the mark unchanged.
                        m_iNotReadMsgNumber = int.Parse(messageList.data.no_read);

                    }
                    else if (predata.code.Equals("1002"))
                    {
                        m_iNotReadMsgNumber = 0;
                    }
                    else
                    {
                        StaticFunction.ReLogIn("Oops, 帐号在别处登录，请重新登录！");
                    }

                    // The mark follows the count even when the code fell through to relogin, using
                    // the last stored value.
                    if (m_iNotReadMsgNumber == 0)
                    {
                        m_pNoticeMark.SetActive(false);
                    }
                    else
                    {
                        m_pNoticeMark.SetActive(true);
                    }
                }
                catch (System.Exception e)
                {
                    Debuger.Log(e.ToString());
                }
            }

            yield return null;

        }
    }

}
