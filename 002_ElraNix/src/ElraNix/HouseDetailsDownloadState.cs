using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using ElraNix;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using ElraNix.DataNotConfuser;
using MaterialUI;

namespace ElraNix {
	/// <summary>
	/// Shows download, progress or open-design controls for one house scene bundle, keyed by its
	/// bundle URL.
	/// </summary>
	public class HouseDetailsDownloadState : VirtualLoadingStateManager {

		LoadingState m_LoadingState;

		HouseDesignContent m_HouseDesignContent;

		string m_Abs_Url;

		string m_SceneName;

		// The info type (1 house, 3 or 6 design, 5 work) and id the design is opened with.
		int m_Type = -1;

		string m_Id = "-1";

		//是否进入场景
		public bool m_IsLoadScene;

		public GameObject m_DownloadButton;
		public GameObject m_DownloadText;
		public GameObject m_DownloadProgressObj;

		public GameObject m_DesignButton;

		// Use this for initialization
		void Start () {

		}

		/// <summary>
		/// Sets the loading state UI.
		/// </summary>
		/// <param name="_state">State.</param>
		public override void SetLoadingStateUI (LoadingState _state)
		{
			m_LoadingState = _state;

			// A cached bundle shows as loaded, and a failed load offers the download again.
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
			default:
				break;
			}
		}

		/// <summary>
		/// Sets the download data.
		/// </summary>
		/// <param name="_content">Content.</param>
		/// <param name="_type">The info type the design button opens the design with.</param>
		/// <param name="_id">The house or design id the design button opens the design with.</param>
		public void SetDownloadData(HouseDesignContent _content, int _type, string _id) {

			m_HouseDesignContent = _content;
			m_Type = _type;
			m_Id = _id;

			// The window name serves as the scene name and asset_win as the bundle URL.
			setDownloadaAddress (m_HouseDesignContent.housemessage.win_name, m_HouseDesignContent.housemessage.asset_win);
		}

		/// <summary>
		/// Sets the downloada address.
		/// </summary>
		/// <param name="_code">Code.</param>
		/// <param name="_abs_url">Abs URL.</param>
		public override void setDownloadaAddress (string _code, string _abs_url)
		{
			m_Abs_Url = _abs_url;
			m_SceneName = _code;
			
			if (HouseDesignManager.instance != null) {
				// The state comes from the manager, so the UI matches a download already running
				// or finished elsewhere.
				m_LoadingState = HouseDesignManager.instance.IsSceneBundleAvaible (m_Abs_Url);
				SetLoadingStateUI (m_LoadingState);
			} else {
				Debuger.LogError("HouseDesignManager.instance is null！");
				m_LoadingState = LoadingState.NotStart;
				SetLoadingStateUI (m_LoadingState);
			}
		}

		/// <summary>
		/// No the start state func.
		/// </summary>
		void NotStartStateFunc()
		{
			//设置可显示方案 可下载
			m_DesignButton.SetActive (false);
			m_DownloadButton.SetActive(true);
			m_DownloadText.SetActive (true);

			m_DownloadProgressObj.SetActive (false);

			//设置Button的监听事件:首先Remove所有监听  再Add的时候 就只有一个监听了~
			Button downloadButton = m_DownloadButton.GetComponent<Button>();
			// Removing old listeners first keeps repeated state changes from firing the download
			// more than once.
			downloadButton.onClick.RemoveAllListeners();
			downloadButton.onClick.AddListener(onClickDownloadSceneData);

			m_IsLoadScene = false;
		}

		/// <summary>
		/// Loadings the state func.
		/// </summary>
		void LoadingStateFunc()
		{
			//设置可显示可下载 可显示进度条
			m_DesignButton.SetActive (false);
			m_DownloadButton.SetActive(true);
			m_DownloadText.SetActive (false);

			m_DownloadProgressObj.SetActive (true);
			
			//启动协程
			StartCoroutine (trackLoadingProgress(m_Abs_Url));

			m_IsLoadScene = false;
		}

		/// <summary>
		/// Loadeds the state func.
		/// </summary>
		void LoadedStateFunc()
		{
			//设置可显示方案按钮
			m_DesignButton.SetActive (true);
			m_DownloadButton.SetActive(false);
			m_DownloadText.SetActive (false);

			m_DownloadProgressObj.SetActive (false);

			//设置监听事件
			Button loadSceneButton = m_DesignButton.GetComponent<Button> ();
			loadSceneButton.onClick.RemoveAllListeners ();
			loadSceneButton.onClick.AddListener (onClickLoadScene);

			m_IsLoadScene = true;
		}

		/// <summary>Tracks the loading progress.
		/// 
		/// </summary>
		/// <returns>The loading progress.</returns>
		/// <param name="_abs_url">Abs URL.</param>
		public IEnumerator trackLoadingProgress (string _abs_url)
		{
			// Waiting one frame lets the download register before its state is first checked.
			yield return null;

			while (HouseDesignManager.instance.IsSceneBundleAvaible(_abs_url) == LoadingState.Loading) {

				//显示进度
				float progress = HouseDesignManager.instance.mModelManager.getDownloadProgress(_abs_url);

				Debuger.Log("_abs_url:" +_abs_url + "Progress: " + progress);
				// Polls about every 0.05 s, so the bar moves roughly 20 times a second.
				yield return new WaitForSeconds (0.05f);

				m_DownloadProgressObj.GetComponent<LinearProgressIndicator>().SetProgress (progress, true);
			}

			//设置最终状态
			m_LoadingState = HouseDesignManager.instance.IsSceneBundleAvaible (m_Abs_Url);
			SetLoadingStateUI (m_LoadingState);
		}

		/// <summary>
		/// Raises the click download scene data event.
		/// </summary>
		public void onClickDownloadSceneData()
		{
			//下载
			HouseDesignManager.instance.DownloadSceneBundle (m_SceneName, m_Abs_Url);
			
			//启动协程
			StartCoroutine (trackLoadingProgress (m_Abs_Url));

			//设置状态StateLoading
			SetLoadingStateUI (LoadingState.Loading);
		}


		/// <summary>
		/// Raises the click load scene event.
		/// </summary>
		public void onClickLoadScene()
		{
			// As HouseDesignDownloadState does: the info popup goes, and a scene that is downloaded
			// (or cached) opens the design; otherwise the buttons fall back to the current state.
			PelteVio.GalbevelUIManager.Instance.DestoryUI("BigHouseInfoView", 0f);
			m_LoadingState = HouseDesignManager.instance.IsSceneBundleAvaible(m_Abs_Url);
			if (m_LoadingState == LoadingState.Loaded || m_LoadingState == LoadingState.NotLoadButCached) {
				if (m_HouseDesignContent != null) {
					HouseDesignManager.instance.LoadScene(m_HouseDesignContent, m_Type, m_Id);
				}
			} else {
				SetLoadingStateUI(m_LoadingState);
			}
		}
	}
}
