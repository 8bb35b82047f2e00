/*
 * Loads the hot search keywords for an area from the backend and writes them into a fixed set of
 * Text labels. Each keyword gets one visible label and the remaining labels are hidden. loadData
 * runs on Start and can be called again with an area id. It remembers that area and stops any
 * running request coroutine before starting a new one, so only the newest request keeps running.
 * The response code decides the result: 1001 fills the labels, 1002 hides them all, 1003 asks the
 * user to log in again, and 1000 is only logged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using BestHTTP;
using MaterialUI;
using System;
using UnityEngine.UI;
using ElraNix.DataNotConfuser;

namespace ElraNix {

	/// <summary>
	/// 热门关键字列表
	/// </summary>
	public class HotKeywordList : MonoBehaviour {
		/// <summary>
		/// 单例对象
		/// </summary>
		public static HotKeywordList instance;
		[SerializeField] List<Text> mKeywordTextList;//热门关键字
		/// <summary>
		/// Sent as area_id on every request; the default "-1" argument of loadData means keep this
		/// value.
		/// </summary>
		[SerializeField] public string mCurrentAreaId = string.Empty;//要筛选区域的ID

		public void Awake() {
			instance = this;
		}

		public void Start() {
			loadData();
		}

		#region 后台获取数据
		/// <summary>
		/// 设置数据
		/// </summary>
		/// <param name="_data">数据</param>
		private void SetData(KeyWordListData _data) {
			// Null data, used for the "no data" response, hides every label.
			if (_data==null) {
				int _count = mKeywordTextList.Count;   //列表的长度
				for (int i = 0; i < _count; i++) {
					mKeywordTextList[i].gameObject.SetActive(false);   //不显示
				}
				return;
			}
			int _text_count = mKeywordTextList.Count;   //列表的长度
			int _keyword_count = _data.data.Count;   //后台数据的长度
			// Only min(labels, keywords) labels are filled. Example: 5 labels and 3 keywords fill
			// labels 0–2 and hide 3–4; with 3 labels and 5 keywords the last 2 keywords are
			// dropped.
			int _common_count = _text_count;
			if (_keyword_count<_text_count) {
				_common_count = _keyword_count;
			}
			for (int i = 0; i < _common_count; i++) {
				mKeywordTextList[i].text = _data.data[i].keywords;
				mKeywordTextList[i].gameObject.SetActive(true);   //这个显示出来
			}
			if (_text_count>_keyword_count) {
				for (int i = _keyword_count; i < _text_count; i++) {
					mKeywordTextList[i].gameObject.SetActive(false);   //不显示
				}
			}
		}
		/// <summary>
		/// 载入数据
		/// </summary>
		public void loadData(string _area_id = "-1") {
			if (!_area_id.Equals("-1")) {
				mCurrentAreaId = _area_id;
			}
			StopAllCoroutines();
			StartCoroutine(loadDataThread(mCurrentAreaId));
		}
		/// <summary>
		/// 从后台获取数据
		/// </summary>
		/// <returns>The data thread.</returns>
		public IEnumerator loadDataThread(string _area_id) {
			
			var request = new HTTPRequest(new Uri(getLoadUrl()), HTTPMethods.Post);
			//添加参数
			request.AddField("user_id", LoginUI.userData.data.user_id);
			request.AddField("area_id", _area_id);
			request.AddField("token", LoginUI.userData.data.token); //令牌
			request.Send();  //发送数据
			// Waits until the request finishes; a failed request has no Response and leaves the list
			// as it is.
			yield return StartCoroutine(request); //等待请求完成
			
			var result = request.Response != null ? request.Response.DataAsText : null;
			Debuger.Log("resutl =》" + result);
			Debuger.Log("Request url: " + getLoadUrl());
			if (result != null)               //返回的数据不为空
			{
				try {
					// The response is parsed twice: first only to read the code, then as
					// KeyWordListData once the code says data is present.
					PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
					if (predata.code.Equals("1000"))           //请求的参数错误
					{
						Debuger.LogError("VirtualListUI,提交的数据错误！");
					}
					else if (predata.code.Equals("1001")) {        //请求正确，服务器正确返回数据
						KeyWordListData listData = JsonMapper.ToObject<KeyWordListData>(result);
						SetData(listData);
					}
					else if (predata.code.Equals("1002"))       //服务器中没有数据
					{
						SetData(null);
					}else if (predata.code.Equals("1003")) {   //帐号在别处登录
						StaticFunction.ReLogIn("Oops, 帐号在别处登录，请重新登录！");
					}
				}
				catch (Exception e)       //服务器出现异常
				{
					// A response that does not parse, or that throws while being applied, shows a
					// one-second error snackbar and leaves the labels unchanged.
					SnackbarManager.Show("系统返回信息错误！！", 1f, new Color(0f, 0f, 0f, 1f), new Color(255f, 255f, 255f, 255f), 18, string.Empty, () => {
						Debuger.Log("Action clicked");
					});
					Debuger.Log(e.ToString());
				}
			}
			yield return null;
		}
		/// <summary>
		/// 获取访问后台的url
		/// </summary>
		/// <returns>The load URL.</returns>
		public string getLoadUrl() {
			return UrlManager.GetHotKeywords();
		}
		#endregion
	}
}
