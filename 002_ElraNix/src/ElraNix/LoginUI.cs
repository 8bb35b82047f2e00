/*
 * Runs the login screen. On start it refills the fields from PlayerPrefs and may log in
 * automatically. The login coroutine posts the credentials and reads the reply's code; on success
 * it keeps the LoginData in a static field, saves or clears the remembered credentials, opens the
 * main page through UIManager and raises both login events. Each handled failure code shows the
 * same wrong-password notice, and Tab and Return give keyboard access to the same path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;
using System;
using DG.Tweening;
using ElraNix.DataNotConfuser;
using MaterialUI;
using BestHTTP;


namespace ElraNix
{
	public class LoginUI : UIInterface
	{
		public event EventHandler<LoginArgs> OnLoginEvent; 		//声明事件
		/// <summary>
		/// Raised with the instance event on every successful login, so listeners can subscribe
		/// without a reference to a particular LoginUI; being static, its subscriptions outlive any
		/// one screen.
		/// </summary>
		public static event EventHandler<LoginArgs> OnAnyLoginEvent; //声明静态事件 任何一个LoginUI实例都可以触发此事件
		public class LoginArgs : EventArgs //
		{
			public LoginData userData;
            public LoginArgs(LoginData userData)
			{
                this.userData = userData;
			}
		}

		public InputField Account;  //账号
		public InputField Password; //密码
        [SerializeField]
        GameObject m_pWrongPwNotice;
		public Button Miss_password_btn; //忘记密码
        public Button m_RegisterButton;
        public Button Login_btn;
        public Toggle autoLoginToggle;
		public bool m_LoginCorrect;
		Coroutine m_LoginCoroutine;
        /// <summary>
        /// Result of the last successful login, holding the parsed LoginData with the typed
        /// password written back into it.
        /// </summary>
        public static LoginData userData;

        private string loginwrong_text = "密码或账号错误！";
        private string relogin_text = "请重新登录！";

        private static UnityEngine.Events.UnityAction openForgotPasswordAction = () =>
        {
            Application.OpenURL(UrlManager.GetForgotPasswordUrl());
        };
        private static UnityEngine.Events.UnityAction openRegisterAction = () =>
        {
            Application.OpenURL(UrlManager.GetRegisterUrl());
        };


		void Start()
		{
            Debuger.Log("LoginUI.init()");
            m_pWrongPwNotice.SetActive (false);
            init();
        }

		// Use this for initialization
		private void init ()
		{
			// Stopping the previous coroutine first means only the latest started login coroutine
			// goes on to handle a response.
			Login_btn.onClick.AddListener(()=> {if (m_LoginCoroutine != null) StopCoroutine(m_LoginCoroutine); m_LoginCoroutine = StartCoroutine(Login());});
            Miss_password_btn.onClick.AddListener(openForgotPasswordAction);
            m_RegisterButton.onClick.AddListener(openRegisterAction);
            // try catch login
            try
            {
                // The flag is stored as the string "true" or "false". With "true" both fields are
                // refilled and login starts at once; otherwise the fields are only refilled; with
                // no flag only the user name is restored.
                if (PlayerPrefs.HasKey("IsAutoLogin"))
                {
                    if (PlayerPrefs.GetString("IsAutoLogin").Equals("true"))
                    {
                        autoLoginToggle.isOn = true;
                        Account.text = PlayerPrefs.GetString("UserName");
                        Password.text = PlayerPrefs.GetString("Password");
                        m_LoginCoroutine = StartCoroutine(Login());
                    }
                    else
                    {
                        autoLoginToggle.isOn = false;
                        if (PlayerPrefs.HasKey("UserName"))
                        {
                            Account.text = PlayerPrefs.GetString("UserName");
                            if (PlayerPrefs.HasKey("UserName"))
                            {
                                Password.text = PlayerPrefs.GetString("Password");
                            }
                        }
                    }
                }
                else
                {
                    // there is no AutoLogin key
                    if (PlayerPrefs.HasKey("UserName"))
                    {
                        Account.text = PlayerPrefs.GetString("UserName");
                    }
                }
            }
            catch(Exception e)
            {
                Debuger.Log(e.ToString());
            }
		}

		/// <summary>
		/// Posts the trimmed fields as form data and waits for the request. The body is first
		/// parsed as PreUIData only to read its code. Code "1001" reparses it as LoginData and
		/// continues to the main page, while "1000", "1002" and "1003" show the notice and any
		/// other code does nothing.
		/// </summary>
		public IEnumerator Login(){
            HTTPRequest request = new HTTPRequest(new Uri(UrlManager.GetLoginUrl()), HTTPMethods.Post);

            request.AddField("user_name", Account.text.Trim());
            request.AddField("password", Password.text.Trim());
            request.Send();
            yield return StartCoroutine(request);
            // With no response, result stays null, the block below is skipped and no notice is
            // shown.
            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("Login Url: " + UrlManager.GetLoginUrl());
            Debuger.Log("result received: " + (result != null));
            Debuger.Log("user_name==>" + Account.text);

            if (result != null)
            {
                try
                {
                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);

                    if (predata.code.Equals("1000"))
                    {
                        setLoginError();
                    }
                    else if (predata.code.Equals("1001"))
                    {
                        userData = JsonMapper.ToObject<LoginData>(result);
                        // The trimmed password from the field is written into the parsed data, so
                        // later readers of userData get what was typed.
                        userData.data.password = Password.text.Trim();

                        Debuger.Log("登录成功");
                        // Within this class, credentials are persisted only after a successful
                        // login, so a rejected password is not remembered by this path.
                        setAutoLoginState();

                        m_pWrongPwNotice.SetActive(false);
                        UIManager.instance.CheckAppVersion();
                        UIManager.instance.gotoMainUI(this.gameObject, userData);

                        if (OnLoginEvent != null)
                        {
                            OnLoginEvent(this, new LoginArgs(userData));
                        }
                        if (OnAnyLoginEvent != null)
                        {
                            OnAnyLoginEvent(this, new LoginArgs(userData));
                        }
                    }
                    else if (predata.code.Equals("1002"))
                    {
                        setLoginError();
                    }
                    else if (predata.code.Equals("1003"))
                    {
                        setLoginError();
                    }
                }
                catch (Exception e)
                {
                    // JSON errors, and exceptions from the page switch or any event handler, are
                    // logged here rather than propagated out of the coroutine.
                    Debuger.LogError(e.ToString());
                }
            }
            yield return null;
		}

        private Color GetRandomColor()
        {
            return new Color(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f));
        }

        private void setLoginError()
        {
            m_pWrongPwNotice.SetActive(true);
        }


        /// <summary>
		/// 记住密码自动登录
		/// 解决在一个账号在A账号查看过有密码的作品，切换到B账号登陆后会提示输入A账号的密码。
		/// </summary>
		public void setAutoLoginState()
		{
            // With the toggle on, the user name, password and flag "true" are saved. With it off,
            // the user name is still saved but the password key is deleted, so the next start
            // refills only the account.
            if (autoLoginToggle.isOn)
			{
                PlayerPrefs.SetString("IsAutoLogin", "true");
				PlayerPrefs.SetString ("UserName", Account.text.Trim());
				PlayerPrefs.SetString ("Password", Password.text.Trim());
			}
			else 
			{
				PlayerPrefs.SetString ("UserName", Account.text.Trim());
                PlayerPrefs.DeleteKey("Password");
                PlayerPrefs.SetString("IsAutoLogin", "false");
            }
		}
		public void SetUersername(){
			Account.text=string.Empty;
			Password.text=string.Empty;
		}
		/// <summary>
		/// Returns the trimmed string form of json[key], or null when the key is absent, the value
		/// is null, or it trims to empty; for example " abc " gives "abc" and "   " gives null.
		/// </summary>
		public static string GetJsonData(JsonData json, string key)
		{
			if(json.Keys.Contains(key))
			{
				if(json[key]==null)
					return null;
				if(json[key].ToString().Trim()==string.Empty)
					return null;
				return json[key].ToString().Trim();
			}
			return null;
		}

		#region implemented abstract members of UIInterface

		public override void setUIData (UIData _data)
		{
		}

		#endregion


		private void Update(){

			// Tab moves focus from Account to Password and back; with neither field focused it
			// starts at Account.
			if (Input.GetKeyUp (KeyCode.Tab))
			{
				print ("Tab");
				if (Account.isFocused)
				{
					print ("Account.isFocused");
					Password.ActivateInputField ();
				}
				else if (Password.isFocused)
				{
					print ("Password.isFocused");
					Account.ActivateInputField ();
				}
				else
				{
					print ("NO.Focused");
					Account.ActivateInputField ();
				}
			}

			if (Input.GetKeyUp (KeyCode.Return))
			{
				print ("Return");
				// Invoking the button's onClick runs the same listener as a click, which restarts
				// any login already in progress.
				MaterialUI.UnityEventExtension.InvokeIfNotNull (Login_btn.onClick);
			}
		}
	}
}
