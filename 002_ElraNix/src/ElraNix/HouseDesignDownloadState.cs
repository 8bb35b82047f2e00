/*
 * Drives the download widget for a floor plan or design scene bundle. SetDownloadData stores the
 * content, type and id, and setDownloadaAddress asks HouseDesignManager for the bundle's state at
 * its URL. SetLoadingStateUI turns that state into one of three layouts: not started (also used
 * after an error), loading, and loaded (also used when only cached). While loading, a coroutine
 * polls the manager every 0.05 s for progress and applies the final state once the bundle is no
 * longer Loading. Subclasses override the three layout methods and the polling loop to restyle the
 * same flow.
 */
using UnityEngine;
using System.Collections;
using PelteVio;
using ElraNix.DataNotConfuser;
using UnityEngine.UI;

namespace ElraNix {
	/// <summary>
	/// 户型下载状态脚本
	/// </summary>
	public class HouseDesignDownloadState : VirtualLoadingStateManager {
		//全局声明
		protected LoadingState m_LoadingState;  //加载状态值
		protected HouseDesignContent m_HouseDesignContent; //设计图对象
		protected string m_Abs_Url;  //下载地址
		protected string m_SceneName; //下载的场景名
		public bool m_IsLoadScene = false;//要不要加载场景
		public GameObject m_DownloadButton;  //下载按钮
		public GameObject mDownloadContainter; //包含图片的父类
		public GameObject m_DownloadProgressObj;  //下载进度对象
		public GameObject m_DesignButton;  //进入设计按钮
		public Image mDownloadProgressImage;//显示进度条的时候要用
		protected int m_Type = -1;//类型
		protected string id = "-1";//户型或者方案ID

		/// <summary>
		/// 设置下载状态
		/// </summary>
		/// <param name="_state">状态.</param>
		public override void SetLoadingStateUI(LoadingState _state) {
			m_LoadingState = _state;
			// LoadWithError reuses the not-started layout so the download button can be pressed
			// again, and NotLoadButCached reuses the loaded layout.
			switch (_state) {
			case LoadingState.NotStart:
				NotStartStateFunc();
				break;
			case LoadingState.Loading:
				LoadingStateFunc();
				break;
			case LoadingState.Loaded:
				LoadedStateFunc();
				break;
			case LoadingState.NotLoadButCached:
				LoadedStateFunc();
				break;
			case LoadingState.LoadWithError:
				NotStartStateFunc();
				break;
			}
		}
		/// <summary>
		/// 获取户型数据
		/// </summary>
		/// <param name="_content">内容</param>
		/// <param name="_type">类型1 户型 2方案</param>
		/// <param name="_id">ID</param>
		public void SetDownloadData(HouseDesignContent _content, int _type, string _id) {
			m_HouseDesignContent = _content;
			id = _id;
			m_Type = _type;
			// Without asset_win, the not-started layout is shown without asking the manager and
			// without storing a scene name or URL.
			if (m_HouseDesignContent.housemessage.asset_win == null) {
				m_LoadingState = LoadingState.NotStart;
				SetLoadingStateUI(m_LoadingState);
				return;
			}
			setDownloadaAddress(m_HouseDesignContent.housemessage.win_name, m_HouseDesignContent.housemessage.asset_win);
		}
		/// <summary>
		/// 设置下载状态
		/// </summary>
		/// <param name="_code">场景名</param>
		/// <param name="_abs_url">下载地址</param>
		public override void setDownloadaAddress(string _code, string _abs_url) {
			m_Abs_Url = _abs_url;
			m_SceneName = _code;
			// A null, empty or whitespace-only URL cannot be downloaded, so it always shows as not
			// started.
			if (_abs_url==null||_abs_url.Trim().Equals(string.Empty)) {
				m_LoadingState = LoadingState.NotStart;
				SetLoadingStateUI(m_LoadingState);
				return;
			}
			if (HouseDesignManager.instance != null) {
				m_LoadingState = HouseDesignManager.instance.IsSceneBundleAvaible(m_Abs_Url);
				SetLoadingStateUI(m_LoadingState);
			} else {
				Debuger.LogError("HouseDesignManager.instance is null！");
				m_LoadingState = LoadingState.NotStart;
				SetLoadingStateUI(m_LoadingState);
			}
		}
		/// <summary>
		/// 下载状态，开始功能
		/// </summary>
		public virtual void NotStartStateFunc() {
			m_DownloadButton.SetActive(true);
			mDownloadContainter.SetActive(false);
			m_DesignButton.SetActive(false);
			m_DownloadProgressObj.SetActive(false);
			var _Responsebutton = m_DownloadButton.GetComponent<Button>();
			// Existing listeners are removed first so repeated state changes do not stack
			// handlers, which would start one download per stacked handler on a single click.
			_Responsebutton.onClick.RemoveAllListeners();
			_Responsebutton.onClick.AddListener(onClickDownloadSceneData);
			m_IsLoadScene = false;
		}
		/// <summary>
		/// 条状下载进度条
		/// </summary>
		public virtual void LoadingStateFunc() {
			m_DownloadButton.SetActive(false);
			mDownloadContainter.SetActive(true);
			m_DesignButton.SetActive(false);
			m_DownloadProgressObj.SetActive(true);
			StartCoroutine(trackLoadingProgress(m_Abs_Url));
			m_IsLoadScene = false;
		}
		/// <summary>
		/// 状态为已下载状态
		/// </summary>
		public virtual void LoadedStateFunc() {
			Debuger.Log("LoadedStateFunc in HouseDesignDownloadState Virtual Function!");
			mDownloadContainter.SetActive(true);
			m_DesignButton.SetActive(true);
			m_DownloadButton.SetActive(false);
			m_DownloadProgressObj.SetActive(true);
			mDownloadProgressImage.fillAmount = 1;
			// In the loaded layout the click that enters the scene is bound to the container's
			// Button, not to m_DesignButton.
			var _Responsebutton = mDownloadContainter.GetComponent<Button>();
			_Responsebutton.onClick.RemoveAllListeners();
			_Responsebutton.onClick.AddListener(onClickLoadScene);
			m_IsLoadScene = true;
		}
		/// <summary>
		/// 下载数据
		/// </summary>
		/// <returns>The loading progress.</returns>
		/// <param name="_abs_url">Abs URL.</param>
		public virtual IEnumerator trackLoadingProgress(string _abs_url) {
			yield return null;
			while (HouseDesignManager.instance.IsSceneBundleAvaible(_abs_url) == LoadingState.Loading) {
				// Progress is read before the wait and applied after it, so the bar shows the
				// value from the start of each 0.05 s interval.
				float progress = HouseDesignManager.instance.mModelManager.getDownloadProgress(_abs_url);
				yield return new WaitForSeconds(0.05f);
				mDownloadProgressImage.fillAmount = progress;
			}
			// Re-queries by m_Abs_Url and goes back through SetLoadingStateUI, which switches to
			// the loaded or not-started layout.
			m_LoadingState = HouseDesignManager.instance.IsSceneBundleAvaible(m_Abs_Url);
			SetLoadingStateUI(m_LoadingState);
		}
		/// <summary>
		/// 响应点击下载场景
		/// </summary>
		public void onClickDownloadSceneData() {
			if (m_Abs_Url == null || m_Abs_Url.Trim().Equals(string.Empty)) {
				return;
			}
			HouseDesignManager.instance.DownloadSceneBundle(m_SceneName, m_Abs_Url);
			StartCoroutine(trackLoadingProgress(m_Abs_Url));
			SetLoadingStateUI(LoadingState.Loading);
		}
		/// <summary>
		/// 加载场景
		/// </summary>
		public void onClickLoadScene() {
			GalbevelUIManager.Instance.DestoryUI("BigHouseInfoView", 0f);
			// The state is read again at click time instead of trusting m_LoadingState. A bundle
			// that is not available simply refreshes the widget, while BigHouseInfoView has
			// already been destroyed.
			m_LoadingState = HouseDesignManager.instance.IsSceneBundleAvaible(m_Abs_Url);
			if (m_LoadingState == LoadingState.Loaded || m_LoadingState == LoadingState.NotLoadButCached) {
				if (m_HouseDesignContent != null) {
					HouseDesignManager.instance.LoadScene(m_HouseDesignContent, m_Type, id);
				}
			} else {
				SetLoadingStateUI(m_LoadingState);
			}
		}

		/// <summary>
		/// Hides the buttons.
		/// </summary>
		public void HideButtons() {
			// m_DesignButton is left as it is.
			m_DownloadButton.SetActive(false);
			m_DownloadProgressObj.SetActive(false);
			mDownloadContainter.SetActive(false);
		}

	}
}
