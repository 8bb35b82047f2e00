/*
 * Feedback form where the user enters a title and content, and the submit button posts them to the
 * feedback URL with the logged-in user's id and token. m_LoadingState prevents a second
 * submission: Submit starts a request only in NotStart and sets Loading, and SubmitThread resets
 * the state when the request ends. OnEnable also resets it. Limit and OnCharactorChanged keep the
 * content field's character limit and the "n/limit" counter current.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using ElraNix.DataNotConfuser;
using LitJson;
using BestHTTP;
using Color = UnityEngine.Color;

namespace ElraNix
{
    /// <summary>
    /// 意见反馈脚本
    /// </summary>
    public class UIFeedback : MonoBehaviour
    {
        [SerializeField]
        Text u_txtInputContent;
        [SerializeField]
        InputField m_TitleInputField;
        [SerializeField]
        InputField m_ContentInputField;
        [SerializeField]
        Text u_txtWorldNumber;
        [SerializeField]
        Button m_SubmitButton;
        /// <summary>
        /// NotStart allows a new submission, and Loading makes Submit return at once until
        /// SubmitThread finishes.
        /// </summary>
        LoadingState m_LoadingState;

        void Start()
        {
            m_SubmitButton.onClick.AddListener(Submit);
        }

        void Update()
        {
            

        }

        void OnEnable()
        {
            // Re-enabling the form unlocks submission, even if a request was still running when it
            // was disabled.
            m_LoadingState = LoadingState.NotStart;
        }

        void Disable()
        {
            m_LoadingState = LoadingState.NotStart;
        }
        public void Limit(int limit = 300)
        {
            StopCoroutine("Limit1");
            // The new limit is applied by Limit1 after the current frame ends, not during this
            // call.
            StartCoroutine(Limit1(limit));
        }
        public void OnCharactorChanged()
        {

            // The counter always uses 300 as the maximum, whatever limit Limit last set. For 42
            // typed characters it shows "42/300".
            u_txtWorldNumber.text = m_ContentInputField.text.Length.ToString() + "/300";

        }

        IEnumerator Limit1(int limit)
        {
            yield return new WaitForEndOfFrame();
            m_ContentInputField.characterLimit = limit;
            // With a limit of 200 and 42 typed characters, the counter reads "42/200".
            u_txtWorldNumber.text = m_ContentInputField.text.Length.ToString() + "/" + limit.ToString();
        }
        #region Submit与服务器交互逻辑
        void Submit()
        {
            if (m_LoadingState != LoadingState.NotStart)
            {
                return;
            }
            // A title or content made only of whitespace counts as empty. A snackbar asks for
            // input, and no request is sent.
            if (m_TitleInputField.text.Trim().Equals(String.Empty) || m_ContentInputField.text.Trim().Equals(String.Empty))
            {
                MaterialUI.SnackbarManager.Show("请输入内容", 2.0f, new Color(0, 0, 0, 1), new Color(255, 255, 255, 255), 18, string.Empty, () => { Debuger.Log("Action clicked"); });
                return;
            }
            // Loading is set before the coroutine starts, so a second click before the reply
            // arrives is rejected.
            m_LoadingState = LoadingState.Loading;
            StartCoroutine(SubmitThread());
        }

        IEnumerator SubmitThread()
        {
            var request = new HTTPRequest(new Uri(UrlManager.GetFeedbackUrl()), HTTPMethods.Post);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("token", LoginUI.userData.data.token);
            request.AddField("title", m_TitleInputField.text);
            request.AddField("content", m_ContentInputField.text);
            request.Send();
            yield return StartCoroutine(request);
            // If there is no response, result is null and no notice is shown, but the state is
            // still reset below.
            string result = request.Response != null ? request.Response.DataAsText : null;
            if (result != null)
            {
                try
                {
                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    // Only code 1001 counts as success and clears both fields. Any other code
                    // shows a failure notice and keeps the entered text.
                    if (predata.code.Equals("1001"))
                    {
                        string notice = "提交成功";
                        m_TitleInputField.text = string.Empty;
                        m_ContentInputField.text = string.Empty;
                        MaterialUI.SnackbarManager.Show(notice, 2.0f, new Color(0, 0, 0, 1), new Color(255, 255, 255, 255), 18, string.Empty, () => { Debuger.Log("Action clicked"); });

                    }
                    else
                    {
                        string notice = "提交失败";
                        MaterialUI.SnackbarManager.Show(notice, 2.0f, new Color(0, 0, 0, 1), new Color(255, 255, 255, 255), 18, string.Empty, () => { Debuger.Log("Action clicked"); });
                    }
                }
                catch (Exception e)
                {
                    Debuger.Log(e.ToString());
                    m_LoadingState = LoadingState.NotStart;
                }

            }
            // Dispose and the reset to NotStart run on every path that reaches this point, whether
            // the submission succeeded, failed or could not be parsed.
            request.Dispose();
            m_LoadingState = LoadingState.NotStart;
            yield return null;
        }

        #endregion
    }

}
