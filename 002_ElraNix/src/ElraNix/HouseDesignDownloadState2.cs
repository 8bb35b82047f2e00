/*
 * Restyles the download widget as one button with a status text and a progress image. The state
 * flow stays as in the base class, but each layout only changes the label ("下载户型", a percentage,
 * "进入设计"), the fill amount and the single button's listener. The base class's separate button
 * objects are left untouched. HideDownloadButton keeps the button visible while a download is
 * running.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using ElraNix.DataNotConfuser;

namespace ElraNix {
	/// <summary>
	/// 另一种样式的下载户型按钮，适用于下载效果图的按钮重定义
	/// </summary>
	public class HouseDesignDownloadState2 : HouseDesignDownloadState {
		#region 序列化属性
		[SerializeField] private Text mDownloadStateText;  //下载状态文本
		[SerializeField] private Button mDownloadButton;  //下载按钮
		#endregion  //序列化属性

		public override void NotStartStateFunc() {
			mDownloadProgressImage.gameObject.SetActive(false);   //下载隐藏
			mDownloadProgressImage.fillAmount = 0;
			mDownloadStateText.text = "下载户型";
			mDownloadButton.onClick.RemoveAllListeners();
			mDownloadButton.onClick.AddListener(onClickDownloadSceneData);
			m_IsLoadScene = false;
		}
		public override void LoadingStateFunc() {
			mDownloadButton.gameObject.SetActive(true);
			// With its listeners removed, clicks during a download do nothing until
			// LoadedStateFunc or NotStartStateFunc binds a new handler.
			mDownloadButton.onClick.RemoveAllListeners();//取消响应函数
			mDownloadProgressImage.fillAmount = 0;
			mDownloadStateText.text = "0%";
			mDownloadProgressImage.gameObject.SetActive(true);   //开始显示
			StartCoroutine(trackLoadingProgress(m_Abs_Url));
			m_IsLoadScene = false;
		}
		public override void LoadedStateFunc() {
			mDownloadProgressImage.gameObject.SetActive(true);   //开始显示
			mDownloadProgressImage.fillAmount = 1;
			mDownloadStateText.text = "进入设计";
			mDownloadButton.onClick.RemoveAllListeners();
			mDownloadButton.onClick.AddListener(onClickLoadScene);
			m_IsLoadScene = true;
		}
		public override IEnumerator trackLoadingProgress(string _abs_url) {
			yield return null;
			while (HouseDesignManager.instance.IsSceneBundleAvaible(_abs_url) == LoadingState.Loading) {
				float progress = HouseDesignManager.instance.mModelManager.getDownloadProgress(_abs_url);
				// The "P" format turns a fraction into a percentage, for example 0.42 into about
				// "42.00 %", with the exact spacing depending on culture.
				mDownloadStateText.text = progress.ToString("P");
				yield return new WaitForSeconds(0.05f);
				mDownloadProgressImage.fillAmount = progress;
			}
			m_LoadingState = HouseDesignManager.instance.IsSceneBundleAvaible(m_Abs_Url);
			SetLoadingStateUI(m_LoadingState);
		}
		/// <summary>
		/// 设置下载按钮不显示
		/// </summary>
		public void HideDownloadButton() {
			// A null URL skips the manager check, so the button is hidden.
			if (this.m_Abs_Url!=null&&HouseDesignManager.instance.IsSceneBundleAvaible(m_Abs_Url) == LoadingState.Loading) {  //正在下载时不隐藏
				return;
			}
			this.mDownloadButton.gameObject.SetActive(false);
		}
		/// <summary>
		/// 设置下载按钮显示
		/// </summary>
		public void DisplayDownloadButton() {
			this.mDownloadButton.gameObject.SetActive(true);
		}

	}
}
