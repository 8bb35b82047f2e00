/*
 * Newer product details panel that also drives downloading and placing the product's furniture
 * model. loadDataById activates the panel, stores the goods id and posts an authenticated request.
 * The first returned item fills formatted texts, the display image and the favourite mark, builds
 * m_ProductBaseData and plays the DOTween entry animation. InitDownloadState then asks
 * HouseDesignManager for the model's state and puts the button in one of three modes: not started
 * (a click starts a download), loading (no click action, progress tracked) or loaded (a click
 * creates the model). The back button plays the animation in reverse.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;
using LitJson;
using BestHTTP;
using ElraNix.ImageList;
using ElraNix.DataNotConfuser;
using DG.Tweening;

namespace ElraNix
{
	//========新版商品详细=======


    public class ProductDetailsUI2 : UIInterface
    {

		public static ProductDetailsUI2 instance;
		public Image displayImage;
		public Text tileText;
		public Text priceText;
		public Text vippriceText;
		public Text stockText;
		public Text brandText;
		public Text articleNumberText;
		public Text descriptionText;
		public Button favorButton;
        public Button GoBackButton;

		/// <summary>
		/// Set by loadDataById and copied into m_ProductBaseData, so the favourite call and the
		/// model data both use the requested id.
		/// </summary>
		public string m_Goods_Id;

		[SerializeField]
		private RectTransform scrollerRect;
        
		[SerializeField]
		private RectTransform textDesRect;
        
		[SerializeField]
		private Texture2D mDownloadTexture;
        
		[SerializeField]
		private Texture2D mOpenFurnitureModelTexture;
        
		[SerializeField]
		private Image mDownloadButtonImage;

		[SerializeField]
		private Image mProgressStateImage;

		public Button mDownloadButton;

		public Text download_state_text;
        
		/// <summary>
		/// Last state read from HouseDesignManager for the current model.
		/// </summary>
		public LoadingState modelLoadingState;
		/// <summary>
		/// Built on every successful load; InitDownloadState, the download handler, progress
		/// tracking and model creation all read it, so none of them can work before the first load.
		/// </summary>
		private ProductBaseData m_ProductBaseData;

		[SerializeField]
		private DOTweenAnimation  animation;
        
		//==================================
		public ProductDetailsUI2()
		{

		}

		public void Awake()
		{
			instance = this;
		}

		void Start()
		{
            // Reversing the DOTween animation serves as the panel's exit.
            GoBackButton.onClick.AddListener(() => {
                print("Click GoBack");
                animation.DOPlayBackwards();
            });
			favorButton.onClick.AddListener(setFavorState);
            // Runs once before any data arrives, which captures the scroll area's base height.
            StartCoroutine(setScrollerRect());
		}

		/// <summary>
		/// Sets the favor state.	设置“收藏”按钮状态
		/// </summary>
		public void setFavorState()
		{
			// The state is changed first and then read, so the server gets the state as it is
			// after the click.
			favorButton.GetComponent<FavorStateSetting2>().setFavorState();
			APIConnection.instance.changeFavorState(2, m_Goods_Id, favorButton.GetComponent<FavorStateSetting2>().isFavor);
		}
		public override void setUIData(UIData _data)
		{
			if (_data is ProductDetailsData)
			{
				#pragma warning disable
				setProductDetails(_data as ProductDetailsData);
			}
			else if (_data is ProductDetailsBaseData)
			{
				#pragma warning disable
				setProductDetails(_data as ProductDetailsBaseData);
			}
		}

		void setProductDetails(ProductDetailsData _data)
		{
			// Fills only the text fields; the favourite mark, images and download state are left
			// untouched.
			print("Data");
			tileText.text = _data.productname;
			priceText.text = _data.price;
			vippriceText.text = _data.vipprice;
			stockText.text = _data.stock;
			brandText.text = _data.brand;
			Debuger.Log("descriptionText.rectTransform.rect.height : " + descriptionText.rectTransform.rect.ToString());
			descriptionText.text = _data.description;
            StartCoroutine(setScrollerRect());
		}

		/// <summary>
		/// 新版商品详细
		/// </summary>
		/// <param name="_data">Data.</param>
		void setProductDetails(ProductDetailsBaseData _data)
		{
            // Each of these texts is checked so a panel without it still fills; descriptionText,
            // favorButton and displayImage have no such check.
            if (tileText)
    			tileText.text = _data.goods_name;

            if (priceText)
    			priceText.text = "￥ " + ((int)float.Parse(_data.shop_price));

            if (vippriceText)
    			vippriceText.text = "￥ " + ((int)float.Parse(_data.user_price));

            if (stockText)
    			stockText.text = "库存：" + _data.goods_number;

            if (brandText)
    			brandText.text = "品牌：" + _data.brand_name;

            if (articleNumberText)
    			articleNumberText.text = "货号：" + _data.goods_sn;
			
			descriptionText.text = _data.model_brief;

			//fill the diplay image
			if (_data.goods_pictures != null && _data.goods_pictures.Count >= 1)
			{
				setDisplayImage(UrlManager.GetMallImageUrl(_data.goods_pictures[0].img_url));
				Debuger.Log("Product Details 2 ,display Image :" + UrlManager.GetMallImageUrl(_data.goods_pictures[0].img_url));
			}

			StartCoroutine(setScrollerRect());

			bool isFavor = false;
			// A null if_collect leaves the mark off, as does any number other than 1; a
			// non-numeric value throws.
			if (_data.if_collect == null)
			{
				
			}
			else if (int.Parse(_data.if_collect) == 1)
			{
				isFavor = true;
			}
			
			favorButton.GetComponent<FavorStateSetting2>().setFavorState(isFavor);
            
			// Holds the fields the model code needs, with the id taken from this panel rather than
			// from the response.
			m_ProductBaseData = new ProductBaseData()
			{
				goods_id = this.m_Goods_Id,
				goods_name = _data.goods_name,
				shop_price = _data.shop_price,
				model_name = _data.model_name,
                if_collect = _data.if_collect
			};

            //播放界面出场动画
			if(animation != null)
            {
				animation.DOPlayForward();
            }

			// Must follow the object built above, since it reads model_name from it.
			InitDownloadState();
		}
        
		public void setDisplayImage(string url)
		{
			ImageLoader imageloader = displayImage.gameObject.GetComponent<ImageLoader>();
            // Adds an ImageLoader when one is missing, so the image is loaded in either case.
            if(imageloader == null)
            {
				imageloader = displayImage.gameObject.AddComponent<ImageLoader>();
            }
			if (imageloader != null)
			{
				imageloader.loadImage(url);
			}
		}
        
		public override void loadDataById(string _id, int _type = 2)
		{
			// Activated first because Unity cannot start a coroutine on an inactive object.
			this.gameObject.SetActive(true);
			base.loadDataById(_id, _type);
			m_Goods_Id = _id;
			
			StartCoroutine(loadProductDetailsDataThread(_id));
		}
        
		/// <summary>
		/// 根据id 获取商品详细信息> new >
		/// </summary>
		/// <param name="_id">Goods Id.</param>
		public IEnumerator loadProductDetailsDataThread(string _id)
		{
			print("开始请求  商品详细数据");
			HTTPRequest request = new HTTPRequest(new System.Uri(UrlManager.GetProductDetailsUrl()), HTTPMethods.Post);
			request.AddField("user_id", LoginUI.userData.data.user_id);
			request.AddField("token", LoginUI.userData.data.token);
			request.AddField("goods_id", _id);
			request.Send();
			yield return StartCoroutine(request);
			string result = request.Response != null ? request.Response.DataAsText : null;

			Debuger.Log("resutl =》" + result);
			Debuger.Log("GetProductDetailsUrl: " + UrlManager.GetProductDetailsUrl());
			if (result != null)
			{
				try
				{
					PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
					// Only code 1001 changes the panel; the other codes, and any code not listed,
					// are ignored without a new login.
					if (predata.code.Equals("1000"))
					{
                        
					}
					else if (predata.code.Equals("1001"))
					{
                        print("商品详细  请求成功");
						ProductDetailsData2 product = JsonMapper.ToObject<ProductDetailsData2>(result);
						if (product.data != null)
						{
                            print("商品详细  开始填充");
							if (product.data.Count != 0)
							{
                                print("商品详细  显示第一个");
								// Only the first item is shown.
								setUIData(product.data[0]);
							}
						}
					}
					else if (predata.code.Equals("1002"))
					{
						
					}
					else if (predata.code.Equals("1003"))
					{
					}
				}
				catch (System.Exception e)
				{
					Debuger.Log(e.ToString());
				}
			}
			yield return null;
		}

		/// <summary>
		/// Sets the scroller rect.
		/// </summary>
		/// <returns>The scroller rect.</returns>
		IEnumerator setScrollerRect()
		{
			yield return new WaitForEndOfFrame();
			// The base height is taken once, so later calls resize from it instead of stacking.
			// Example: a base of 600 and a description of 250 give 890.
			if (origin_height == -1)
			{
				origin_height = scrollerRect.sizeDelta.y;
			}
			scrollerRect.sizeDelta = new Vector2(scrollerRect.sizeDelta.x, origin_height + textDesRect.sizeDelta.y + 40);
		}





		/// <summary>
		/// -1 marks that no base height has been captured yet.
		/// </summary>
		float origin_height = -1;
        
		//状态：未下载/上传
		private void NotStartStateFunc()
		{
			// Creates a new sprite from the texture on each call, with its pivot at the
			// bottom-left.
			mDownloadButtonImage.sprite = Sprite.Create(mDownloadTexture, new Rect(0, 0, mDownloadTexture.width, mDownloadTexture.height), new Vector2(0, 0));
			mProgressStateImage.fillAmount = 0;
			// Listeners are cleared before one is added, so repeated state changes never stack
			// handlers.
			mDownloadButton.onClick.RemoveAllListeners();
			mDownloadButton.onClick.AddListener(OnClickDownloadButton);

		}
        
		//状态：上传中
		public virtual void LoadingStateFunc()
		{
			mDownloadButtonImage.sprite = Sprite.Create(mDownloadTexture, new Rect(0, 0, mDownloadTexture.width, mDownloadTexture.height), new Vector2(0, 0));
			mProgressStateImage.fillAmount = 0;
			// No listener is added, so clicks do nothing while a download runs.
			mDownloadButton.onClick.RemoveAllListeners();
		}
        
		//状态：已完成
		public virtual void LoadedStateFunc()
		{
			mDownloadButtonImage.sprite = Sprite.Create(mOpenFurnitureModelTexture, new Rect(0, 0, mOpenFurnitureModelTexture.width, mOpenFurnitureModelTexture.height), new Vector2(0, 0));
			mProgressStateImage.fillAmount = 1;
			mDownloadButton.onClick.RemoveAllListeners();
			// From this state on, a click places the model instead of downloading it.
			mDownloadButton.onClick.AddListener(onClickCreateModel);
		}
        
		/// <summary>
		/// 根据当前数据，初始化“状态按钮”。
		/// </summary>
		private void InitDownloadState()
		{
			// Without a model name the button shows not started, but a click then only logs an
			// error.
			if (m_ProductBaseData.model_name == null)
			{
				Debuger.LogError("m_ProductBaseData model name is null : " + m_ProductBaseData.goods_name);
				NotStartStateFunc();
				return;
			}
            
			// Without a HouseDesignManager the button keeps its previous mode.
			if (HouseDesignManager.instance != null)
			{
				Debuger.Log("HouseDesignManager.instance, get isModelAvailble!");
				// NotStart and LoadWithError map to the download mode; NotLoadButCached and Loaded
				// map to the create mode.
				modelLoadingState = HouseDesignManager.instance.IsModelAvailble(m_ProductBaseData.model_name);
				if (modelLoadingState == ElraNix.DataNotConfuser.LoadingState.Loading)
				{
					LoadingStateFunc();
				}
				else if (modelLoadingState == DataNotConfuser.LoadingState.NotStart)
				{
					NotStartStateFunc();
				}
				else if (modelLoadingState == DataNotConfuser.LoadingState.LoadWithError)
				{
					NotStartStateFunc();
				}
				else if (modelLoadingState == DataNotConfuser.LoadingState.NotLoadButCached)
				{
					LoadedStateFunc();
				}
				else if (modelLoadingState == DataNotConfuser.LoadingState.Loaded)
				{
					LoadedStateFunc();
				}
				else
				{
					Debuger.Log("你用的什么状态？？？下载状态~");
				}
			}
		}
       
		/// <summary>
		/// 点击“下载/上传”按钮后的逻辑判断，针对下载状态
		/// </summary>
		private void OnClickDownloadButton()
		{
			if (m_ProductBaseData.model_name == null)
			{
				Debuger.LogError("m_ProductBaseData model name is null : " + m_ProductBaseData.goods_name);
				return;
			}
			if (HouseDesignManager.instance != null)
			{
				bool needLoad = false;
				Debuger.Log("HouseDesignManager.instance, get isModelAvailble!");
				// The state is read again at click time, since it may have changed after the panel
				// was filled.
				modelLoadingState = HouseDesignManager.instance.IsModelAvailble(m_ProductBaseData.model_name);
				if (modelLoadingState == ElraNix.DataNotConfuser.LoadingState.Loading)
				{
					LoadingStateFunc();
				}
				else if (modelLoadingState == DataNotConfuser.LoadingState.NotStart)
				{
					needLoad = true;
					LoadingStateFunc();
				}
				else if (modelLoadingState == DataNotConfuser.LoadingState.LoadWithError)
				{
					needLoad = true;
					LoadingStateFunc();
				}
				else if (modelLoadingState == DataNotConfuser.LoadingState.NotLoadButCached)
				{
					// A cached model only gets a new label and switches to create mode; no
					// download starts.
					download_state_text.text = "选择使用";
					LoadedStateFunc();
				}
				else if (modelLoadingState == DataNotConfuser.LoadingState.Loaded)
				{
					LoadedStateFunc();
				}
				else
				{
					Debuger.Log("你用的什么状态？？？下载状态~");
				}

				// The download starts only from NotStart or LoadWithError; a download already
				// running only updates the button.
				if (needLoad)
				{
					HouseDesignManager.instance.LoadFurnitureModel(m_ProductBaseData.model_name);
					StartCoroutine(trackLoadingProgress());
				}
			}
		}

		/// <summary>
		/// Tracks the loading progress thread.
		/// </summary>
		/// <returns>The loading progress thread.</returns>
		public IEnumerator trackLoadingProgress()
		{
			// Waits until the end of the frame before showing the loading mode.
			yield return new WaitForEndOfFrame();
			LoadingStateFunc();
			// Polls every 0.05 seconds while the model is loading. Progress is read before each
			// wait and applied after it, so the fill trails by one poll. If loading has already
			// finished, the loop is skipped.
			while (HouseDesignManager.instance.isModelAvailble(m_ProductBaseData) == DataNotConfuser.LoadingState.Loading)
			{
				float progress = HouseDesignManager.instance.mModelManager.getDownloadProgress(m_ProductBaseData.model_name);
				yield return new WaitForSeconds(0.05f);
				mProgressStateImage.fillAmount = progress;
			}

			// Once loading stops, an error returns the button to download mode so the user can try
			// again; any other state is shown as loaded.
			modelLoadingState = HouseDesignManager.instance.IsModelAvailble(m_ProductBaseData.model_name);
            
			if (modelLoadingState == DataNotConfuser.LoadingState.LoadWithError)
			{
				NotStartStateFunc();
			}
			else
			{
				LoadedStateFunc();
			}

		}

		/// <summary>
		/// 点击后载入当前Model
		/// </summary>
		public virtual void onClickCreateModel()
		{
			if (HouseDesignManager.instance != null)
			{
				// Hands the data built in setProductDetails to HouseDesignManager to create the
				// model.
				HouseDesignManager.instance.createFurnitureModel(m_ProductBaseData);
			}
			else
			{
				Debuger.LogError("Need implement other type data onClickCreateModel");
			}
		}
	}
}
