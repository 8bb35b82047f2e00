/*
 * Shows a short product card (name, size, price, thumbnail) beside a hovered grid item and places
 * it so it does not cover that item. A caller passes the hovered RectTransform through
 * SetLocalPosition(RectTransform) or SetFurnitureInfo2. That records the item, works out whether
 * the card opens to the right or left and up or down inside the container, shows the card, then
 * fills in the data. DisActive hides the card after half a second unless SetOnHoverValue(true) has
 * marked it as hovered. Placing the card again cancels a pending hide. The shop button sends the
 * goods_id of the product that was last shown.
 */
using UnityEngine;
using System.Collections;
using MaterialUI;
using LitJson;
using UnityEngine.UI;
using ElraNix.DataNotConfuser;

namespace ElraNix {
	/// <summary>
	/// 家具家装，避让布局产品简要信息
	/// </summary>
	public class FurnitureInfo2 : MonoBehaviour {
		#region 序列化属性
		[SerializeField] private RectTransform mGridContainer;   //容器 
		[SerializeField] private RectTransform mFurnitureObj;	//鼠标放在Grid上，在这个对象周围寻找可放置的地方
		[SerializeField] private RectTransform mSelfObj;  //生成的对象
		public static FurnitureInfo2 instance;
		[SerializeField] private Text mProductNameText;  		//产品名称
		[SerializeField] private Text mSizeText;  				//产品尺寸
		[SerializeField] private Text mPriceText; 				//产品价格  
		[SerializeField] private Button mShopButton;		   //立即购买按钮
		[SerializeField]
		//显示的图片Obj
		private ImageLoader loader;
		#endregion
		//值
		private FavorProductBaseData mFavorProductBaseData; //收藏产品基本信息
		//寻找放置位置的变量
		private Vector2 mOuterVec;  	//父物体容器大小
		private Vector2 mPinObjVec;		//Pin对象的大小
		private Vector2 mSelfVec;		//自己的大小
		private Vector3 mPinPosition;   //位置
		private Vector2 mPlaceDirection;  //放置的方向
		private Vector3 mFinalPosition;  //最终放置的位置
		//延迟隐藏判断
		private bool mIsOnHover = false;  //是否悬停
		private BriefFavorProductInfoView mBriefFavorProductInfoView2;//简介的UI
		
		#region 消息响应
		//唤醒
		private void Awake() {
			instance = this;
		}
		//开始
		public void Start() {
			mShopButton.onClick.AddListener(OnClickShopButton); //添加 立即购买按钮响应事件
		}
		#endregion

		#region API接口方法
		/// <summary>
		/// 设置UI显示的数据
		/// </summary>
		/// <param name="_basedata">数据</param>
		public void SetUIData(FavorProductBaseData _basedata) {
			mFavorProductBaseData = _basedata;
			mProductNameText.text = mFavorProductBaseData.goods_name;
			mSizeText.text = mFavorProductBaseData.specifications;
			// A missing price shows as "---" rather than a bare currency sign.
			if (_basedata.shop_price != null) {
				mPriceText.text = "￥" + _basedata.shop_price;
			} else {
				mPriceText.text = "---";
			}
			loader.loadImage(UrlManager.GetMallImageUrl(mFavorProductBaseData.goods_thumb));
		}
		/// <summary>
		/// 设置鼠标是否悬停在Panel上
		/// </summary>
		/// <param name="_value">Value.</param>
		public void SetOnHoverValue(bool _value) {
			this.mIsOnHover = _value;
		}
		/// <summary>
		/// 设置家具家装面板对象
		/// </summary>
		/// <param name="_rect">容器的图片.</param>
		/// <param name="_view">简介对象</param>
		public void SetFurnitureInfo2(RectTransform _rect, BriefFavorProductInfoView _view) {
			// SetLocalPosition may already fill data from a BriefFavorProductInfoView on _rect,
			// but this call runs after it, so the data of the _view argument is what stays on
			// screen.
			SetLocalPosition(_rect);   //设置它的位置
			SetUIData(_view.basedata);  //设置它的数据
		}
		/// <summary>
		/// 设置它的位置
		/// </summary>
		/// <param name="_rect">要显示的细心</param>
		public void SetLocalPosition(RectTransform _rect) {
			// The parameterless SetLocalPosition reads mFurnitureObj, so it must be assigned
			// first.
			mFurnitureObj = _rect;
			SetLocalPosition();  //设置它的位置
			//寻找它的数据类型；
			mBriefFavorProductInfoView2 = _rect.gameObject.GetComponent<BriefFavorProductInfoView>();
			if (mBriefFavorProductInfoView2!=null) {
				SetUIData(mBriefFavorProductInfoView2.basedata);
			}
		}
		#endregion

		#region 方法
		/// <summary>
		/// 设置本对象的位置，这样不会遮住所属对象
		/// </summary>
		public void SetLocalPosition() {
			// Stops a pending DisActiveThread started for the previous item, so a late hide does
			// not close the card that is being shown now.
			StopAllCoroutines();
			mOuterVec = mGridContainer.sizeDelta;    //Grid的大小
			mPinObjVec = mFurnitureObj.sizeDelta;    //对象的大小
			mPinPosition = mFurnitureObj.localPosition;// 对象的位置 
			mSelfVec = mSelfObj.sizeDelta;    //Panel的大小
			//先确定X轴的方向   1 朝Pin的右侧伸展  0 朝Pin的左侧伸展
			if ((mPinPosition.x + mPinObjVec.x + mSelfVec.x) < mOuterVec.x) {
				mPlaceDirection.x = 1f;
			} else {
				if (mSelfVec.x < mPinPosition.x) {
					mPlaceDirection.x = 0f;
				} else {
					mPlaceDirection.x = 1f;
				}
			}
			//再确定Y轴的方向  1 朝着Pin的上方伸展  0  朝着Pin的下方伸展
			if (mPinPosition.y + mSelfVec.y < mOuterVec.y) {
				mPlaceDirection.y = 1f;
			} else {
				if ((mPinPosition.y + mPinObjVec.y) > mSelfVec.y) {
					mPlaceDirection.y = 0f;
				} else {
					mPlaceDirection.y = 1f;
				}
			}
			//确定Position的Z
			mFinalPosition.z = 0f;
			//确定它最终的位置
			if (mPlaceDirection.x == 1) {
				mFinalPosition.x = mPinPosition.x + mPinObjVec.x;
			} else {
				mFinalPosition.x = mPinPosition.x - mSelfVec.x;
			}
			//确定最终的Y
			if (mPlaceDirection.y == 1) {
				mFinalPosition.y = mPinPosition.y;
			} else {
				mFinalPosition.y = mPinPosition.y + mPinObjVec.y - mSelfVec.y;
			}
			Debuger.Log("mPlaceDirection: " + mPlaceDirection);
			// The result is relative to the container, so the container's own local position is
			// added before it is assigned to this object.
			this.gameObject.transform.localPosition = mFinalPosition + mGridContainer.localPosition;
			this.gameObject.SetActive(true);  //显示
		}
		/// <summary>
		/// 关闭对象
		/// </summary>
		public void DisActive() {
			StartCoroutine(DisActiveThread());
		}
		/// <summary>
		/// 延迟隐藏线程
		/// </summary>
		/// <returns>The active thread.</returns>
		IEnumerator DisActiveThread() {
			yield return new WaitForSeconds(0.5f);
			// The hover flag is read only once the half-second delay ends, so hovering over the
			// card during that window keeps it open.
			if (!mIsOnHover) {
				this.gameObject.SetActive(false);
			}
		}
		/// <summary>
		/// 直接关闭对象
		/// </summary>
		public void DisActiveImmediate() {
			this.gameObject.SetActive(false);
		}
		#endregion

		#region UI响应方法
		/// <summary>
		/// 响应点击Shop按钮
		/// </summary>
		private void OnClickShopButton() {
			// mFavorProductBaseData must have been set by SetUIData before a click, since its
			// goods_id is read here.
			if (APIConnection.instance!=null) {   //需要发送数据
				APIConnection.instance.BuySingleProduct(mFavorProductBaseData.goods_id);
			}
		}
		#endregion
	}
}
