/*
 * Shows the client's built-in version next to what a version-update service reports, and downloads
 * and launches a newer installer when one exists. On start or re-enable, LoadVersionData posts the
 * current version and the OS bitness, and the reply code picks either SetNoUpdateUIData or
 * SetUpdateUIData. SetUpdateUIData stores the installer url and file name and wires the pause
 * button, while LoadVersionData wires the update button. Clicking update runs
 * DownloadUpdateInstallFile, which streams the file in fragments into an update folder. It keeps
 * the URL, byte count, total length and status in PlayerPrefs, so a paused or interrupted download
 * resumes with a Range header. Once the stream finishes, the installer is started and the
 * application quits.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;
using System;
using System.IO;
using ElraNix.DataNotConfuser;
using BestHTTP;

namespace ElraNix
{
    public class UpdateVersionUI : MonoBehaviour
    {

		[SerializeField]
		private Text m_CurrentVersionId;
		[SerializeField]
		private Text m_CurrentVersionName;
		[SerializeField]
		private Text m_CurrentVersionNumber;
		[SerializeField]
		private Text m_CurrentVersionContent;
		[SerializeField]
		private Text m_NewVersionId;
		[SerializeField]
		private Text m_NewVersionName;
		[SerializeField]
		private Text m_NewVersionNumber;
		[SerializeField]
		private Text m_NewVersionContent;
		[SerializeField]
		private Text m_CurVersionNumberBar;

		[SerializeField]
		private Button m_UpdateButton;

		string m_CurVerName = "瞄再买VR";

		public static string ApplicationName = "瞄再买VR客户端";


		/// <summary>
		/// Posted as version_number in LoadVersionData and shown on both the current-version and
		/// no-update panels.
		/// </summary>
		public static string m_CurVerNum = "1.2";

		string  m_CurVerContent = "1.设计的过程中，家具可以直接拖放，不需要等待下载。摆放的过程中可以通过按抓Ctrl按钮，轻松对齐.2.增加可以购买单件家具的功能.3.增加了我的上传，以及已购买的 样板间版块。4.  可以轻松的清除缓存。5.增加设计保存成功的提示。6.增加从客户端删除消息的功能。";

		/// <summary>
		/// Fills the current-version panel and the status bar from the built-in constants only, so
		/// it can run before any server reply arrives.
		/// </summary>
		private void InitCurrentVersionInfo ()
		{
			m_CurrentVersionId.text = m_CurVerNum;
			m_CurrentVersionName.text = m_CurVerName;
			m_CurrentVersionNumber.text = string.Format ("版本：{0}", m_CurVerNum);
			m_CurrentVersionContent.text = m_CurVerContent;
			m_CurVersionNumberBar.text = string.Format ("当前版本:{0}({1})", m_CurVerName, m_CurVerNum);
		}

		[SerializeField]
		private GameObject m_FirstPage;
		[SerializeField]
		private GameObject m_SecondPage;
		/// <summary>
		/// Starts true so the first OnEnable, which Unity calls before Start, skips loading and
		/// leaves it to Start. Start clears it so later re-enables reload the version info, for
		/// example after CancelUpdateFunc hides the object.
		/// </summary>
		bool m_LoadUpdateInfo = true;

		void OnEnable ()
		{
			if (!m_LoadUpdateInfo) {
				InitCurrentVersionInfo ();
				m_FirstPage.SetActive (true);
				m_SecondPage.SetActive (false);
				StartCoroutine (LoadVersionData ());
			}
		}

		/// <summary>
		/// The close listener is added only here, not in OnEnable, so the button keeps a single
		/// listener however often the panel is re-enabled.
		/// </summary>
		public void Start ()
		{
			m_LoadUpdateInfo = false;
			InitCurrentVersionInfo ();
			m_FirstPage.SetActive (true);
			m_SecondPage.SetActive (false);

			m_CloseButton.onClick.AddListener (CancelUpdateFunc);
			StartCoroutine (LoadVersionData ());

		}

		[SerializeField]
		private Text m_NewVersionId2;
		[SerializeField]
		private Text m_NewVersionContent2;
		[SerializeField]
		private Text m_NewVersionUpdateDate;

		[SerializeField]
		private Button m_PauseButton;
		[SerializeField]
		private Text m_DownloadPercentText;
		bool m_IsPause = false;
		[SerializeField]
		private Text m_PauseText;


		private string url;

		/// <summary>
		/// Shows the newer version from the server reply and records its url. m_SaveFileName is the
		/// url's last path segment, so a url ending in /setup.exe saves as setup.exe. Each block is
		/// wrapped in try, so a missing field in the reply is logged while the rest of the panel
		/// still updates.
		/// </summary>
		void SetUpdateUIData (UpdateVersionData _updateVersionData)
		{
			m_PauseText.text = "暂停";
			try {
				m_NewVersionId.text = _updateVersionData.data.version_number;
				m_NewVersionNumber.text = string.Format ("版本：{0}", _updateVersionData.data.version_number);
				m_NewVersionContent.text = _updateVersionData.data.content;
				m_NewVersionName.text = _updateVersionData.data.version_name;
				m_CurVersionNumberBar.text = string.Format ("当前版本:{0}({1})", m_CurVerName, m_CurVerNum);
				url = _updateVersionData.data.url;
				m_SaveFileName = Path.GetFileName (url);

				SetUpdateStateColor (true);
			} catch (Exception ex) {
				Debuger.LogError (ex.ToString ());
			}

			// Removing first keeps exactly one pause listener when a reply is applied more than
			// once.
			m_PauseButton.onClick.RemoveAllListeners ();
			m_PauseButton.onClick.AddListener (OnClickPauseButton);

			m_UpdatePanel.SetActive (true);
			m_PreviousPanel.SetActive (true);
			try {
				m_NewVersionId2.text = "瞄再买VR客户端最新版本" + _updateVersionData.data.version_number;
				m_NewVersionUpdateDate.text = "瞄再买VR客户端更新日期" + _updateVersionData.data.publish_time;
				m_NewVersionContent2.text = _updateVersionData.data.content;
			} catch (Exception ex) {
				Debuger.LogError (ex.ToString ());
			}
		}

		string m_SaveFileName;

		private string m_path;

		[SerializeField]
		private Button m_CloseButton;

		[SerializeField]
		private GameObject m_UpdatePanel;
		[SerializeField]
		private GameObject m_PreviousPanel;

		/// <summary>
		/// Copies the built-in values into the new-version panel, greys the update controls and
		/// hides the previous-version panel.
		/// </summary>
		void SetNoUpdateUIData ()
		{
			m_NewVersionId.text = m_CurVerNum;
			m_NewVersionName.text = m_CurVerName;
			m_NewVersionNumber.text = string.Format ("版本：{0}", m_CurVerNum);
			m_NewVersionContent.text = m_CurVerContent;
			m_CurVersionNumberBar.text = string.Format ("当前版本:{0}({1}{2})", m_CurVerName, m_CurVerNum, "已经是最新版本");

			SetUpdateStateColor (false);
			m_UpdatePanel.SetActive (true);
			m_PreviousPanel.SetActive (false);
		}

		/// <summary>
		/// Sets a fixed url and wires the update and pause buttons directly, without contacting the
		/// version service.
		/// </summary>
		void TestFunction ()
		{

			url = "http://updates.example/APK/setup.exe";

			m_SaveFileName = Path.GetFileName (url);
			m_UpdateButton.onClick.RemoveAllListeners ();
			m_UpdateButton.onClick.AddListener (StartDownloadNewVersionFunc);

			m_PauseButton.onClick.RemoveAllListeners ();
			m_PauseButton.onClick.AddListener (OnClickPauseButton);
		}

		/// <summary>
		/// Posts the logged-in user's user_id and token, the built-in version, and a digit field
		/// that is 2 when GetWinBit reports 64 and 1 otherwise. The reply is parsed first only for
		/// its code: 1000 is logged, 1001 shows the no-update state, and 1002 is reparsed as
		/// UpdateVersionData before the update button is wired. A null response leaves the panels
		/// as InitCurrentVersionInfo set them, and parse errors are only logged.
		/// </summary>
		IEnumerator LoadVersionData ()
		{
			HTTPRequest request = new HTTPRequest (new Uri (UrlManager.GetVersionUpdateUrl ()), HTTPMethods.Post);
			request.AddField ("user_id", LoginUI.userData.data.user_id);
			request.AddField ("token", LoginUI.userData.data.token);
			request.AddField ("version_number", m_CurVerNum);
			string digit = "1";
			if (StaticFunction.GetWinBit () == 64) {
				digit = "2";
			}
			request.AddField ("digit", digit);

			Debuger.Log ("URL: " + UrlManager.GetVersionUpdateUrl ());

			request.Send ();
			yield return StartCoroutine (request);

			string result = request.Response != null ? request.Response.DataAsText : null;
			Debuger.Log ("resutl =》" + result);

			if (result != null) {
				try {
					PreUIData predata = JsonMapper.ToObject<PreUIData> (result);
					if (predata.code.Equals ("1000")) {
						Debuger.LogError ("获取升级信息错误！");
					} else if (predata.code.Equals ("1001")) {
						SetNoUpdateUIData ();
					} else if (predata.code.Equals ("1002")) {
						UpdateVersionData _data = JsonMapper.ToObject<UpdateVersionData> (result);
						m_UpdateButton.onClick.RemoveAllListeners ();
						m_UpdateButton.onClick.AddListener (StartDownloadNewVersionFunc);
						SetUpdateUIData (_data);
					}
				} catch (Exception e) {
					Debuger.Log (e.ToString ());
				}
			}

			yield return null;
		}


		/// <summary>
		/// Hides the panel rather than destroying it, so the next enable reloads through OnEnable,
		/// then releases assets no longer referenced.
		/// </summary>
		void CancelUpdateFunc ()
		{
			gameObject.SetActive (false);
			Resources.UnloadUnusedAssets ();
		}

		void StartDownloadNewVersionFunc ()
		{
			m_SecondPage.SetActive (true);
			m_FirstPage.SetActive (false);
			DownloadUpdateInstallFile ();
		}

		/// <summary>
		/// Clears every resume key except DownloadUrl, so the next request starts from byte 0 and
		/// records a fresh length.
		/// </summary>
		void ResetDownloadState ()
		{
			PlayerPrefs.DeleteKey ("DownloadLength");
			PlayerPrefs.DeleteKey ("DownloadProgress");
			PlayerPrefs.DeleteKey ("DownloadName");
			PlayerPrefs.DeleteKey ("DownloadStatus");
			PlayerPrefs.Save ();
		}



		/// <summary>
		/// DownloadUpdateInstallFile checks for status 1 to skip a repeat download. Clearing the
		/// pause listeners stops a later click from restarting it.
		/// </summary>
		void SetFinishDownloadState ()
		{
			m_ProgressBar.fillAmount = 1;
			m_DownloadPercentText.text = "下载完成";
			m_PauseText.text = "完成";
			m_PauseButton.onClick.RemoveAllListeners ();
			PlayerPrefs.SetInt ("DownloadStatus", 1);
		}

		/// <summary>
		/// m_path ends in a slash, so plain concatenation gives the same path that ProcessFragments
		/// builds with Path.Combine.
		/// </summary>
		void RemoveDownloadFile ()
		{
			string filepath = m_path + m_SaveFileName;
			Debuger.Log ("Remove File Path :  " + filepath);
			if (File.Exists (filepath)) {
				File.Delete (filepath);
			}
		}

		/// <summary>
		/// Decides from PlayerPrefs whether to install, resume or restart. With the same url,
		/// status 1 and the file present, it installs at once. Status 1 without the file, or status
		/// 2, clears the keys, and status 2 also deletes the partial file. A different url resets
		/// everything and stores the new one. Otherwise DownloadProgress is kept and sent as the
		/// Range start, so bytes already on disk are not fetched again.
		/// </summary>
		void DownloadUpdateInstallFile ()
		{
			m_PauseText.text = "暂停";
			Debuger.Log ("DownloadUpdateInstallFile");
			// One folder above the data path, created on demand.
			m_path = Application.dataPath + "/../update/";
			Debuger.Log ("m_path:" + m_path);
			if (!Directory.Exists (m_path))
				Directory.CreateDirectory (m_path);

			if (PlayerPrefs.HasKey ("DownloadUrl")) {
				string oldurl = PlayerPrefs.GetString ("DownloadUrl");
				if (oldurl.Equals (url)) {
					if (PlayerPrefs.HasKey ("DownloadStatus")) {
						int _status = PlayerPrefs.GetInt ("DownloadStatus");
						if (_status == 1) {
							string filepath = m_path + m_SaveFileName;
							Debuger.Log ("Remove File Path :  " + filepath);
							if (File.Exists (filepath)) {
								SetFinishDownloadState ();
								InstallUpdateFile ();
								return;
							} else {
								ResetDownloadState ();
							}
						} else if (_status == 2) {
							RemoveDownloadFile ();
							ResetDownloadState ();
						}
					} else {
						PlayerPrefs.SetInt ("DownloadStatus", 0);
					}
				} else {
					ResetDownloadState ();
					PlayerPrefs.SetString ("DownloadUrl", url);
					PlayerPrefs.SetInt ("DownloadStatus", 0);
				}
			} else {
				PlayerPrefs.SetString ("DownloadUrl", url);
			}

			// The callback runs for each streamed batch and for every terminal state. Every
			// terminal state sets request to null, though on success only once streaming has
			// finished, and OnClickPauseButton reads null as no active download.
			request = new HTTPRequest (new Uri (url), (req, resp) =>
			{
				switch (req.State)
				{
					// 请求还未完成。处理传输的数据段。  
					case HTTPRequestStates.Processing:

						// 尝试获取大小  
						if (!PlayerPrefs.HasKey ("DownloadLength"))
						{
							// The length is stored only when no earlier value exists. A resumed
							// ranged response, whose HTTP content-length counts only the remaining
							// bytes, therefore does not replace the full size used for the
							// percentage.
							string lengthHeader = resp.GetFirstHeaderValue ("content-length");



							if (!string.IsNullOrEmpty (lengthHeader))
							{

								PlayerPrefs.SetInt ("DownloadLength", int.Parse (lengthHeader));
							}
						}

						ProcessFragments (resp.GetStreamedFragments ());
						status = "Processing";
						break;

					// 成功处理并完成请求。  
					case HTTPRequestStates.Finished:
						// Data arriving with the final callback is written before the
						// end-of-stream check, so the last fragments are not lost.
						if (resp.IsSuccess)
						{
							ProcessFragments (resp.GetStreamedFragments ());

							//块请求完成处理
							if (resp.IsStreamingFinished)
							{
								status = "Streaming finished!";
								// Deleting the offset means a later download of another file
								// starts without a Range header.
								PlayerPrefs.DeleteKey ("DownloadProgress");
								PlayerPrefs.Save ();
								SetFinishDownloadState ();
								request = null;
								InstallUpdateFile ();
							}
							else
							{
								status = "Processing";
							}

						}
						else
						{
							status = string.Format ("Request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}",
								resp.StatusCode,
								resp.Message, 
								resp.DataAsText);
							Debuger.LogWarning (status);
							request = null;
						}
						break;

					// 在请求的处理过程中发生错误  
					case HTTPRequestStates.Error:
						status = "Request Finished with Error! " + (req.Exception != null ? (req.Exception.Message + "\n" + req.Exception.StackTrace) : "No Exception");
						Debuger.LogError (status);
						request = null;
						break;

					// The request aborted, probably need to resend request  
					case HTTPRequestStates.Aborted:
						status = "Request Aborted!";
						Debuger.LogWarning (status);
						request = null;
						break;

					// Connecting to the server is timed out.  
					case HTTPRequestStates.ConnectionTimedOut:
						status = "Connection Timed Out!";
						Debuger.LogError (status);
						request = null;
						break;

					// The request didn't finished in the given time.  
					case HTTPRequestStates.TimedOut:
						status = "Processing the request Timed Out!";
						Debuger.LogError (status);
						request = null;
						break;
				}
			});

			// 设置断点续传的位置.  
			if (PlayerPrefs.HasKey ("DownloadProgress"))
			{
		
				// Resumes from the number of bytes already appended; a stored 8192, for example,
				// requests from byte 8192 onward.
				request.SetRangeHeader (PlayerPrefs.GetInt ("DownloadProgress"));
			}
			else
			{
				PlayerPrefs.SetInt ("DownloadProgress", 0);
			}

			request.DisableCache = true;

			// 设置流读取模式  
			request.UseStreaming = true;
			// Fragments of this size are handed to ProcessFragments as they arrive.
			request.StreamFragmentSize = fragmentSize;

			request.Send ();

		}

		private string status = string.Empty;

		private int fragmentSize = 4096;

		/// <summary>
		/// Appends the fragments to the file and adds each length to DownloadProgress, saving after
		/// the batch so the stored offset matches what was written. Example: progress 8192 plus
		/// three 4096-byte fragments becomes 20480. With a recorded length of 40960, the bar fills
		/// to 0.5 and the text shows a percentage such as 50.00 %.
		/// </summary>
		private void ProcessFragments (List<byte[]> fragments)
		{
			if (fragments != null && fragments.Count > 0)
			{
				using (var fs = new FileStream (Path.Combine (m_path, m_SaveFileName), FileMode.Append))
				{
					for (int i = 0; i < fragments.Count; i++)
					{
						fs.Write (fragments[i], 0, fragments[i].Length);
					}
				}

				for (int i = 0; i < fragments.Count; i++)
				{
					int currentSize = PlayerPrefs.GetInt ("DownloadProgress") + fragments[i].Length;
					PlayerPrefs.SetInt ("DownloadProgress", currentSize);
				}
				PlayerPrefs.Save ();

				progress = (float)PlayerPrefs.GetInt ("DownloadProgress") / (float)PlayerPrefs.GetInt ("DownloadLength");
				m_ProgressBar.fillAmount = progress;
				m_DownloadPercentText.text = progress.ToString ("p");

			}


		}

		private HTTPRequest request;

		/// <summary>
		/// Toggles between pause and resume. Pausing aborts only a request still in Processing, and
		/// the abort callback then nulls request. Resuming returns early if that request is still
		/// processing; otherwise it calls DownloadUpdateInstallFile, which continues from the saved
		/// offset.
		/// </summary>
		void OnClickPauseButton ()
		{
			Debuger.Log ("OnClickPauseButton!");

			m_IsPause = !m_IsPause;

			if (request != null) {
				Debuger.Log ("Request.State: " + request.State.ToString ());
			}
			if (m_IsPause) {
				if (request != null && request.State == HTTPRequestStates.Processing) {
					request.Abort ();
				}
				m_PauseText.text = "下载";
			} else {
				m_PauseText.text = "暂停";
				if (request != null && request.State == HTTPRequestStates.Processing) {
					return;
				}
				DownloadUpdateInstallFile ();
			}
		}

		float progress = 0;

		[SerializeField]
		private Image m_ProgressBar;

		[SerializeField]
		private Color m_NoUpdateColor;
		[SerializeField]
		private Color m_UpdateColor;
		[SerializeField]
		private Image m_UpdateBtnImage;
		[SerializeField]
		private Image m_VersionPanelContour;

		/// <summary>
		/// Marks the download complete before starting the file through the OS and quitting. A
		/// later call with the same url and an existing file then installs without downloading
		/// again.
		/// </summary>
		void InstallUpdateFile ()
		{
			PlayerPrefs.SetInt ("DownloadStatus", 1);
			string filepath = m_path + m_SaveFileName;
			System.Diagnostics.Process.Start (filepath);
			Application.Quit ();
		}

		/// <summary>
		/// true gives the contour the update colour, turns the button image white and enables its
		/// gradient effect. false gives both images the no-update colour and disables the gradient.
		/// </summary>
		void SetUpdateStateColor (bool _is_update)
		{
			if (_is_update) {
				m_VersionPanelContour.color = m_UpdateColor;
				m_UpdateBtnImage.GetComponent<UiEffect.GradientColor> ().enabled = true;
				m_UpdateBtnImage.color = Color.white;
			} else {
				m_UpdateBtnImage.color = m_NoUpdateColor;
				m_VersionPanelContour.color = m_NoUpdateColor;
				m_UpdateBtnImage.GetComponent<UiEffect.GradientColor> ().enabled = false;
			}
		}

    }
}
