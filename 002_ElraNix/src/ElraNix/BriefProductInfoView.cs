/*
 * Shows one product card: name, price, thumbnail, favourite state and whether its furniture model
 * can be used. setUIData stores the product and asks HouseDesignManager for the model's loading
 * state, then binds the add button to either onClickDownloadAssetBundle or onClickCreateModel.
 * Starting a download runs trackLoadingProgress, which polls the manager and writes the percentage
 * to the status text. When loading stops, it rebinds the button through
 * onClickDownloadAssetBundle. OnDisable and OnEnable reset and reload the thumbnail for a card
 * that is hidden and shown again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElraNix;
using ElraNix.DataNotConfuser;

namespace ElraNix {
    public class BriefProductInfoView : UIInterface {
        public Text product_Text;
        public Text m_Price_Text;
        public Image product_icon_image;
        public LoadingState icon_load_state;
        public Button viewProductDetailsButton;
        public Button addModelButton;
        public Text download_state_text;//用来显示AB_Bundle 的下载进度，已经使用状态；
        /// <summary>
        /// Holds the last state read from HouseDesignManager; it decides which handler the add
        /// button gets.
        /// </summary>
        public LoadingState modelLoadingState;//模型数据AB_Bundle 的下载状态；

        public Button m_FavorButton;

        public ProductBaseData m_ProductBaseData;

        #region inherit methods
        public override void setUIData(UIData _data) {
            if (_data is ProductBaseData) {
                SetProductBaseData(_data as ProductBaseData);
            } else {
                Debuger.LogError("_data is not ProductBaseData!");
            }
        }

        private void SetProductBaseData(ProductBaseData _productBaseData) {
            m_ProductBaseData = _productBaseData;
            // Cleared first because a card can be refilled; without this, a reused card would also
            // run handlers bound for an earlier product.
            addModelButton.onClick.RemoveAllListeners();
            product_Text.text = _productBaseData.goods_name;
            bool isFavor = false;
            // A missing if_collect counts as not favourited, as does any value other than "1"; a
            // non-numeric value makes int.Parse throw.
            if (_productBaseData.if_collect == null) {
                isFavor = false;
            } else if (int.Parse( _productBaseData.if_collect)==1) {
                isFavor = true;
            } else {
                isFavor = false;
            }

            m_FavorButton.GetComponent<FavorStateSetting>().setFavorState(isFavor);

            m_Price_Text.text = "￥ "+ _productBaseData.shop_price;
            if (_productBaseData.goods_thumb != null) {
                // The image goes through loadImage with or without a thumbnail, so the image
                // component always ends up with an ImageLoader.
                loadImage(product_icon_image, UrlManager.GetMallImageUrl(_productBaseData.goods_thumb));
            } else {
                Debuger.LogError("返回的商品列表里面商品的信息里面没有图片信息");
                loadImage(product_icon_image, string.Empty);
            }
            if (HouseDesignManager.instance != null) {
                Debuger.Log("HouseDesignManager.instance, get isModelAvailble!");
                // With no model name the add button keeps no listener, since all were removed
                // above, and the card is marked unusable.
                if (_productBaseData.model_name == null || _productBaseData.model_name.Equals(string.Empty)) {
                    modelLoadingState = LoadingState.NotStart;
                    download_state_text.text = "无法使用";
                    return;
                }
                modelLoadingState = HouseDesignManager.instance.IsModelAvailble(_productBaseData.model_name);
                if (modelLoadingState == LoadingState.Loading) {//正在下载中
                    download_state_text.text = "正在下载";
                    // No listener is added while loading, so the button does nothing until the
                    // tracker sees loading end and rebinds it.
                    StartCoroutine(trackLoadingProgress());
                } else if (modelLoadingState == LoadingState.NotStart) {
                    //无模型，可以使用下载模型；
                    download_state_text.text = "开始下载";
                    addModelButton.onClick.AddListener(onClickDownloadAssetBundle);
                } else if (modelLoadingState == LoadingState.LoadWithError) {
                    //之前下载错误，可以使用下载模型；
                    download_state_text.text = "下载错误";
                    addModelButton.onClick.AddListener(onClickDownloadAssetBundle);
                } else if (modelLoadingState == LoadingState.NotLoadButCached) {
                    
                    //模型已经下载到本地，可以进行选择使用操作；
                    download_state_text.text = "选择使用";
                    // Cached and loaded models are treated the same way: the button instantiates
                    // the model.
                    addModelButton.onClick.AddListener(onClickCreateModel);
                } else if (modelLoadingState == LoadingState.Loaded) {
                    //模型已经下载到本地，可以进行选择使用操作；
                    download_state_text.text = "选择使用";
                    addModelButton.onClick.AddListener(onClickCreateModel);
                } else {
                    // An unhandled state leaves the add button without any listener.
                    Debuger.Log("你用的什么状态？？？下载状态~");
                }
            } else {
                Debuger.LogError("HouseDesignManager is Null!");
            }
        }

        #endregion
        
        
        /// <summary>
        /// Toggles the FavorStateSetting first and then sends its new isFavor, so the request
        /// carries the state after the click. Does nothing until a product with a goods_id has been
        /// set.
        /// </summary>
        public void setFavorState() {
            if (m_ProductBaseData==null|| m_ProductBaseData.goods_id==null) {
                return;
            } else {
                m_FavorButton.GetComponent<FavorStateSetting>().setFavorState();
                APIConnection.instance.changeFavorState(2, m_ProductBaseData.goods_id, m_FavorButton.GetComponent<FavorStateSetting>().isFavor);
            }
        }

        /// <summary>
        /// Added once here rather than in SetProductBaseData, because these two handlers read
        /// whatever m_ProductBaseData holds at click time.
        /// </summary>
        void Start() {
            viewProductDetailsButton.onClick.AddListener(OnClickViewProductDetails);
            m_FavorButton.onClick.AddListener(setFavorState);
        }

        private void OnClickViewProductDetails() {
            if (m_ProductBaseData!=null) {
                // Opens the product details panel of the design page by goods_id; a click before
                // any data is set does nothing.
                UIManager.instance.m_DesignPage.GetComponent<DesignUI>().m_ProductDetailsUI2.loadDataById(m_ProductBaseData.goods_id,2);
            }
        }

        #region OnEnable method
        public virtual void OnEnable() {
            // Before the first setUIData, m_ProductBaseData is null and nothing is loaded.
            if (m_ProductBaseData != null) {
                if (m_ProductBaseData.goods_thumb != null) {
                    loadImage(product_icon_image, UrlManager.GetMallImageUrl(m_ProductBaseData.goods_thumb));
                } else {
                    Debuger.LogError("返回的商品列表里面商品的信息里面没有图片信息");
                    loadImage(product_icon_image, string.Empty);
                }
            }
        }
        #endregion
        
        #region OnDisable method
        public virtual void OnDisable() {
            ImageLoader loaderTemp = product_icon_image.GetComponent<ImageLoader>();
            if (loaderTemp != null) {
                // Marks the loader as not started and shows a placeholder name while hidden; the
                // name comes back only with the next setUIData.
                loaderTemp.loadState = LoadingState.NotStart;
            }
            product_Text.text = "- -";
        }
        #endregion

        #region helpful item
        public virtual void loadImage(Image _image, string _url) {
            if (_image == null) {
                return;
            }
            // Reuses the image's ImageLoader or adds one, so a prefab does not need to carry it.
            ImageLoader loaderTemp = _image.GetComponent<ImageLoader>();
            if (loaderTemp == null) {
                loaderTemp = _image.gameObject.AddComponent<ImageLoader>();
            }
            loaderTemp.loadImage(_url);
        }

        public virtual void onClickViewDetailsButton() { //订阅者实现该方法
        }
        public virtual void onClickAddModelButton() {//订阅者实现该方法

        }
        
        #region WAIT...
        /// <summary>
        /// 点击开始下载模型AB_Bundle
        /// </summary>
        public virtual void onClickDownloadAssetBundle() {
            // Called from the add button and from trackLoadingProgress, so the state is read again
            // here instead of trusting modelLoadingState.
            if (m_ProductBaseData.model_name == null) {
                Debuger.LogError("m_ProductBaseData model name is null : " + m_ProductBaseData.goods_name);
                return;
            }
            if (HouseDesignManager.instance != null) {
                bool isNeedLoaded = false;
                Debuger.Log("HouseDesignManager.instance, get isModelAvailble!");
                modelLoadingState = HouseDesignManager.instance.IsModelAvailble(m_ProductBaseData.model_name);

                if (modelLoadingState == LoadingState.Loading) {//正在下载中
                    download_state_text.text = "正在下载";
                    // Returning here stops a second download and a second tracker from starting
                    // while one is running.
                    return;
                } else if (modelLoadingState == LoadingState.NotStart) {
                    isNeedLoaded = true;
                    //无模型，可以使用下载模型；
                    download_state_text.text = "正在下载";
                } else if (modelLoadingState == LoadingState.LoadWithError) { //下载的时候出现了错误，需要重新下载
                    isNeedLoaded = true;
                    download_state_text.text = "正在下载";
                } else if (modelLoadingState == LoadingState.NotLoadButCached) {
                    //模型已经下载到本地，可以进行选择使用操作；
                    download_state_text.text = "选择使用";
                    // Listeners are replaced rather than added, so the button that started a
                    // download now creates the model instead.
                    addModelButton.onClick.RemoveAllListeners();
                    addModelButton.onClick.AddListener(onClickCreateModel);
                } else if (modelLoadingState == LoadingState.Loaded) {
                    //模型已经下载到本地，可以进行选择使用操作；
                    download_state_text.text = "选择使用";
                    addModelButton.onClick.RemoveAllListeners();
                    addModelButton.onClick.AddListener(onClickCreateModel);
                } else {
                    Debuger.Log("你用的什么状态？？？下载状态~");
                }

                // Only the not-started and failed states set this flag; the tracker then follows
                // the new download.
                if (isNeedLoaded) {
                    HouseDesignManager.instance.LoadFurnitureModel(m_ProductBaseData.model_name);
                    StartCoroutine(trackLoadingProgress());
                }
            }
        }

        /// <summary>
        /// 根据AB_Bundle 资源实例运行时对象
        /// </summary>
        public virtual void onClickCreateModel() {
            if (HouseDesignManager.instance != null) {
                HouseDesignManager.instance.createFurnitureModel(m_ProductBaseData);
            } else {
                Debuger.LogError("Need implement other type data onClickCreateModel");
            }
        }

        //监听下载进度
        public IEnumerator trackLoadingProgress() {
            // The first state check waits until the end of the current frame.
            yield return new WaitForEndOfFrame();
            while (HouseDesignManager.instance.isModelAvailble(m_ProductBaseData) == LoadingState.Loading) {
                float progress = HouseDesignManager.instance.mModelManager.getDownloadProgress(m_ProductBaseData.model_name);
                // Progress is read before the 0.05-second wait and shown after it, so the text
                // lags one poll; with "P", a progress of 0.5 is shown as fifty percent.
                yield return new WaitForSeconds(0.05f);
                download_state_text.text = progress.ToString("P");
            }
            // Once loading stops, a failure rebinds the button for a retry. Any other result goes
            // to onClickDownloadAssetBundle, which switches the button to creating the model when
            // it is cached or loaded.
            modelLoadingState = HouseDesignManager.instance.IsModelAvailble(m_ProductBaseData.model_name);
            if ( modelLoadingState == LoadingState.LoadWithError) {
                download_state_text.text = "下载错误";
                addModelButton.onClick.RemoveAllListeners();
                addModelButton.onClick.AddListener(onClickDownloadAssetBundle);
            } else {
                onClickDownloadAssetBundle();//不应该重复调用的，本来准备用于检测模型是否下载，但是如果检测下载了，就不应该重复调用该方法的；
            }
        }
        #endregion
        #endregion
    }
}
