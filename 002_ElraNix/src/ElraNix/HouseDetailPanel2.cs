/*
 * A detail panel for a floor plan, design or work. loadDataById shows the panel, plays the DOTween
 * open animation and posts the id to the house-details endpoint. On code 1001 the data goes
 * through setUIData to setHouseDetailsData. That method fills the description, loads the first
 * effect image, builds a HouseDesignContent and hands it to the download-state widget. Closing
 * plays the animation backwards and hides the background once it finishes. resetUI and refreshUI
 * reload the panel with the stored id and type.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using BestHTTP;
using MaterialUI;
using System;
using UnityEngine.UI;
using PelteVio;
using DG.Tweening;
using ElraNix.DataNotConfuser;
using ElraNix.ImageList;

namespace ElraNix {

	/// <summary>
	/// 户型方案详情面板， 使用DOTween动画
	/// </summary>
	public class HouseDetailPanel2 : UIInterface {

		public static HouseDetailPanel2 instance;
		public Image displayImage;
		public Text tileText;
		public Text mDescriptionText;
		public Button mCloseButton;
		public string m_HouseID;
		public Button mBGImage;
		private HouseDetailsData2 m_HouseDetailsData2;
		[SerializeField]
		private HouseDesignDownloadState mHouseDesignDownloadState;   //下载户型状态
		[SerializeField]
		private DOTweenAnimation mDoTweenAnimation;
		private HouseDesignContent m_HouseDesignContent;  //设计模型对象
		public string m_DisplayImageId;
		/// <summary>
		/// 推荐图的url
		/// </summary>
		private string m_DisplayImageUrl;
		public int m_Type = 1;
		public HouseInfoType m_HouseInfoType = HouseInfoType.House;//户型信息

		public void Awake() {
			instance = this;
		}

		/// <summary>
		/// 根据ID获取数据,显示当前对象，开始播放动画
		/// </summary>
		/// <param name="_id">I.</param>
		/// <param name="_type">Type. 1是户型 3或6是方案 5是作品</param>
		public override void loadDataById(string _id, int _type = 1) {
			this.gameObject.SetActive(true);
			m_HouseID = _id;
			// 1 maps to House, 3 or 6 to Design, and 5 to Work. Any other value only logs an
			// error, keeps the previous m_HouseInfoType and still loads.
			if (_type == 1) {
				m_HouseInfoType = HouseInfoType.House;
			} else if (_type == 3 || _type == 6) {
				m_HouseInfoType = HouseInfoType.Design;
			} else if (_type == 5) {
				m_HouseInfoType = HouseInfoType.Work;
			} else {
				Debuger.LogError("请设置正确的信息类型！");
			}
			this.gameObject.SetActive(true);
			mBGImage.gameObject.SetActive(true);
			mDoTweenAnimation.DOPlayForward();  //播放动画
			//获取数据
			m_Type = _type;
			// Cleared so that resetDownloadState, called before the new response arrives, does
			// nothing rather than reusing the previous house's content.
			this.m_HouseDesignContent = null;   //去除历史传递
			StartCoroutine(loadHouseDetailsDataThread(_id));    //载入数据

		}

		/// <summary>
		/// 关闭面板
		/// </summary>
		/// <returns>The panel().</returns>
		public IEnumerator ClosePanel() {
			mDoTweenAnimation.DOPlayBackwards();

			// Waits the full tween duration so the background stays up until the close animation
			// ends.
			yield return new WaitForSeconds(mDoTweenAnimation.duration);
			mBGImage.gameObject.SetActive(false);
		}

		void Start() {
			mCloseButton.onClick.AddListener(() => {
				StartCoroutine(ClosePanel());
			});
			mBGImage.onClick.AddListener(() => {
				StartCoroutine(ClosePanel());
			});
		}

		public override void resetUI() {
			// Any exception from reloading is logged rather than thrown to the caller.
			try {
				loadDataById(m_HouseID, m_Type);
			} catch (Exception e) {
				Debuger.LogError(e.ToString());
			}
		}
		/// <summary>
		/// 设置加载状态
		/// </summary>
		public void resetDownloadState() {
			// Needs both the widget and loaded content, so it is a no-op between loadDataById and
			// the server response.
			if (mHouseDesignDownloadState != null && m_HouseDesignContent != null) {
				mHouseDesignDownloadState.SetDownloadData(m_HouseDesignContent, m_Type, m_HouseID);
			}
		}

		public override void setUIData(UIData _data) {
			if (_data is HouseDetailsData2) {
				setHouseDetailsData(_data as HouseDetailsData2);
			} else {
				Debuger.LogError("这里输入的类型错误");
			}
		}
		/// <summary>
		/// 设置户型详情
		/// </summary>
		/// <param name="_data">Data.</param>
		private void setHouseDetailsData(HouseDetailsData2 _data) {
			this.m_HouseDetailsData2 = _data;
			//设置文本
			try {
				// Example: area 90, 3 shi, 2 ting, 1 wei, name "A" gives "90㎡ 3室2厅1卫,A". If
				// building the text throws, dashes are shown instead.
				mDescriptionText.text = _data.house_mes.area + "㎡ " + _data.house_mes.shi_num + "室"
					+ _data.house_mes.ting_num + "厅" + _data.house_mes.wei_num + "卫," + _data.house_mes.name;
			} catch (Exception e) {
				mDescriptionText.text = "-- -- -- -- -- --";
				Debuger.LogError(e.ToString());
			}
			//设置推荐图
			if (_data.house_img_effect.Count != 0) {
				setDisplayImage(UrlManager.GetImageUrl(_data.house_img_effect[0].effect_img_big), _data.house_img_effect[0].effect_id);
			}
			//处理户型图
			_data.house_mes.asset_win = UrlManager.GetImageUrl(_data.house_mes.asset_win);
			//分发Design单元包
			if (_data.house_mes.house_json == null) {  //特殊情况
				// Without house_json, the content simply wraps house_mes, whose asset_win was just
				// rewritten through UrlManager.GetImageUrl and becomes the widget's download
				// address.
				m_HouseDesignContent = new HouseDesignContent();
				m_HouseDesignContent.housemessage = _data.house_mes;
			} else {
				m_HouseDesignContent = HouseDesignManager.StaticGetHouseDesignContent(_data.house_mes.house_json);
				// Falls back to wrapping house_mes when house_json cannot be turned into content.
				if (m_HouseDesignContent == null) {
					m_HouseDesignContent = new HouseDesignContent();
					m_HouseDesignContent.housemessage = _data.house_mes;
				} else {
					// The parsed content keeps its own housemessage and only these layout and area
					// fields are copied over. win_name and asset_win, which the widget uses for
					// download, stay as parsed.
					m_HouseDesignContent.housemessage.style = _data.house_mes.style;
					m_HouseDesignContent.housemessage.shi_num = _data.house_mes.shi_num;
					m_HouseDesignContent.housemessage.ting_num = _data.house_mes.ting_num;
					m_HouseDesignContent.housemessage.wei_num = _data.house_mes.wei_num;
					m_HouseDesignContent.housemessage.chu_num = _data.house_mes.chu_num;
					m_HouseDesignContent.housemessage.area = _data.house_mes.area;
					m_HouseDesignContent.housemessage.qu_id = _data.house_mes.qu_id;
				}
			}
			//修改进度条
			if (mHouseDesignDownloadState != null) {
				// SetDownloadData queries the bundle state and lays out the widget for this house.
				mHouseDesignDownloadState.SetDownloadData(m_HouseDesignContent, m_Type, m_HouseID);
			}
		}
		/// <summary>
		/// 设置推荐图
		/// </summary>
		/// <param name="url">URL.</param>
		public void setDisplayImage(string url, string display_image_id = null) {
			// A null id keeps the previously stored image id while the URL is still replaced.
			if (display_image_id != null) {
				m_DisplayImageId = display_image_id;
			}
			this.m_DisplayImageUrl = url;
			ImageLoader _loader = displayImage.gameObject.GetComponent<ImageLoader>();
			// The image loads only if displayImage carries an ImageLoader.
			if (_loader != null) {
				_loader.loadImage(url);
			}
		}
		/// <summary>
		/// 从服务器上请求户型详情
		/// </summary>
		/// <returns>The house details data thread().</returns>
		/// <param name="_id">House identifier.</param>
		public IEnumerator loadHouseDetailsDataThread(string _id) {
			var request = new HTTPRequest(new Uri(UrlManager.GetHouseDetailsUrl()), HTTPMethods.Post);
			//添加参数
			request.AddField("user_id", LoginUI.userData.data.user_id);
			request.AddField("token", LoginUI.userData.data.token);
			request.AddField("house_id", _id);
			request.Send();  //发送数据
			// A failed request has no Response, so nothing below runs and the panel keeps whatever
			// it showed.
			yield return StartCoroutine(request); //等待请求完成

			var result = request.Response != null ? request.Response.DataAsText : null;
			Debuger.Log("resutl =》" + result);
			Debuger.Log("Request: " + request.ToString());
			if (result != null)               //返回的数据不为空
			{
				try {

					PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
					if (predata.code.Equals("1000"))           //请求的参数错误
					{
						Debuger.LogError("Error Info in HomeDetailsUI!");
					} else if (predata.code.Equals("1001"))         //请求正确，服务器正确返回数据
					{
						HouseDetailsJson houseDetails = JsonMapper.ToObject<HouseDetailsJson>(result);
						setUIData(houseDetails.data);
					} else if (predata.code.Equals("1002"))       //服务器中没有数据
					  {
					} else if (predata.code.Equals("1003") || predata.code.Equals("1009")) {
						// Code 1002 leaves the panel unchanged; 1003 and 1009 both send the user
						// back to log in.
						StaticFunction.ReLogIn("Oops, 帐号在别处登录，请重新登录！");
					}
				} catch (Exception e)       //服务器出现异常
				  {

					// Parse errors are only logged, with no message to the user.
					Debuger.Log(e.ToString());
				}

			}
			//显示
			yield return null;
		}

		public override void refreshUI() {
			loadDataById(m_HouseID, m_Type);
		}



	}
}
