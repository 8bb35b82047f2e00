/*
 * Shows one product as a list cell. setUIData takes a ProductBaseData, sets the favourite toggle,
 * loads the thumbnail through an ImageLoader on the icon image and maps the model's loading state
 * onto the download button. That button switches between three looks, and each look rewires its
 * click listener: download (NotStartStateFunc), busy with no listener (LoadingStateFunc) and
 * place-model (LoadedStateFunc). While a model downloads, the trackLoadingProgress coroutine polls
 * HouseDesignManager and fills the progress image. Pointer handlers record the pressed cell in a
 * static field, toggle an optional ActiveOrDisactiveList, close the shared small info popup when
 * it shows another product, and raise static events with the cell as sender.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using ElraNix;
using ElraNix.DataNotConfuser;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BriefProductInfoView2 : UIInterface, IPointerUpHandler, IPointerDownHandler, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler
{
    public Image product_icon_image;

    public LoadingState icon_load_state;

    public Button viewProductDetailsButton;

    public Button m_FavorButton;

    public ProductBaseData m_ProductBaseData;

    [SerializeField] private Texture2D mDownloadTexture;

    [SerializeField] private Texture2D mOpenFurnitureModelTexture;

    [SerializeField] private Image mDownloadButtonImage;

    [SerializeField] private Image mProgressStateImage;

    /// <summary>
    /// Static, so it is shared by all cells: OnPointerDown sets it and OnPointerUp clears it. It is
    /// null while no cell is held.
    /// </summary>
    public static BriefProductInfoView2 mousePressedView = null;

    public Button mDownloadButton;

    public Text download_state_text;

    /// <summary>
    /// Last state read from HouseDesignManager. InitDownloadState and OnClickDownloadButton refresh
    /// it, and so does the end of trackLoadingProgress.
    /// </summary>
    public LoadingState modelLoadingState;

    public String name = String.Empty;

    /// <summary>
    /// Copied from goods_id on each SetProductBaseData, as name is copied from goods_name.
    /// CloseSmallFurnitureInfoView compares it with the popup's product.
    /// </summary>
    public String id = String.Empty;

    /// <summary>
    /// Any payload that is not a ProductBaseData, null included, is only logged, so the cell keeps
    /// showing its previous product.
    /// </summary>
    public override void setUIData(UIData _data)
    {
        if (_data is ProductBaseData)
        {
            SetProductBaseData(_data as ProductBaseData);
        }
        else
        {
            Debuger.LogError("_data is not ProductBaseData!");
        }
    }

    private void SetProductBaseData(ProductBaseData _productBaseData)
    {
        name = _productBaseData.goods_name;
        id = _productBaseData.goods_id;
        // A product counts as favourited only when if_collect is exactly the string "1". Null or
        // any other value shows it as not favourited.
        bool _is_favor = false;
        if (_productBaseData.if_collect != null)
        {
            if (_productBaseData.if_collect.Equals("1"))
            {
                _is_favor = true;
            }
        }
        if (m_FavorButton != null)
        {
            // Assumes the favour button carries a FavorStateSetting2 component.
            m_FavorButton.GetComponent<FavorStateSetting2>().setFavorState(_is_favor);
        }
        m_ProductBaseData = _productBaseData;

        //加载图片
        loadImage(product_icon_image, UrlManager.GetMallImageUrl(_productBaseData.goods_thumb));

        //更新下载状态
        InitDownloadState();
    }

    //点击收藏按钮
    public void setFavorState()
    {
        // Ignored until a product with an id is set. The toggle flips first, and the flipped
        // isFavor is what gets sent, so the request carries the new state.
        if (m_ProductBaseData != null && m_ProductBaseData.goods_id != null)
        {
            m_FavorButton.GetComponent<FavorStateSetting2>().setFavorState();
            // true收藏
            APIConnection.instance.changeFavorState(2, m_ProductBaseData.goods_id,
                m_FavorButton.GetComponent<FavorStateSetting2>().isFavor);
        }
    }

    private void OnClickViewProductDetails()
    {
        if (m_ProductBaseData != null)
        {
            // Opens the details panel by goods_id. The second argument, 2, matches the call in
            // SmallFurnitureInfoView2.
            DesignUI.instance.m_ProductDetailsUI2.loadDataById(m_ProductBaseData.goods_id, 2);
        }
    }

    /// <summary>
    /// Reuses the ImageLoader already on the image and adds one only the first time, so repeated
    /// calls from SetProductBaseData and OnEnable do not stack loaders. A null image makes the call
    /// a no-op.
    /// </summary>
    public virtual void loadImage(UnityEngine.UI.Image _image, string _url)
    {
        if (_image == null)
        {
            return;
        }
        ImageLoader _image_loader = _image.GetComponent<ImageLoader>();
        if (_image_loader == null)
        {
            _image_loader = _image.gameObject.AddComponent<ImageLoader>();
        }
        _image_loader.loadImage(_url);
    }

    /// <summary>
    /// Hides the shared popup when the pointer enters a cell whose id differs from the popup's
    /// goods_id; entering the cell of the product already shown leaves it open. A missing popup, id
    /// or popup data returns early, and any exception is only logged.
    /// </summary>
    private void CloseSmallFurnitureInfoView()
    {
        if (SmallFurnitureInfoView2.Instance == null) return;
        if (id == null)
        {
            return;
        }
        if (SmallFurnitureInfoView2.Instance.m_data == null)
        {
            return;
        }
        try
        {
            if (!id.Equals(SmallFurnitureInfoView2.Instance.m_data.goods_id))
            {
                SmallFurnitureInfoView2.Instance.gameObject.SetActive(false);
            }
        }
        catch (Exception e)
        {
            Debuger.Log(e.ToString());
        }
    }

    /// <summary>
    /// Download look: builds a sprite over the whole download texture, empties the progress fill
    /// and makes a click run OnClickDownloadButton. RemoveAllListeners comes first so that
    /// switching looks never stacks handlers.
    /// </summary>
    private void NotStartStateFunc()
    {
        mDownloadButtonImage.sprite = Sprite.Create(mDownloadTexture,
            new Rect(0, 0, mDownloadTexture.width, mDownloadTexture.height), new Vector2(0, 0));
        mProgressStateImage.fillAmount = 0;
        mDownloadButton.onClick.RemoveAllListeners();
        mDownloadButton.onClick.AddListener(OnClickDownloadButton);
    }

    /// <summary>
    /// Busy look: the same download icon and an empty fill, but no click listener, so clicks do
    /// nothing while the model loads.
    /// </summary>
    public virtual void LoadingStateFunc()
    {
        mDownloadButtonImage.sprite = Sprite.Create(mDownloadTexture,
            new Rect(0, 0, mDownloadTexture.width, mDownloadTexture.height), new Vector2(0, 0));
        mProgressStateImage.fillAmount = 0;
        mDownloadButton.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Ready look: the open-model texture with a full fill. A click calls onClickCreateModel to
    /// place the model.
    /// </summary>
    public virtual void LoadedStateFunc()
    {
        mDownloadButtonImage.sprite = Sprite.Create(mOpenFurnitureModelTexture,
            new Rect(0, 0, mOpenFurnitureModelTexture.width, mOpenFurnitureModelTexture.height), new Vector2(0, 0));
        mProgressStateImage.fillAmount = 1;
        mDownloadButton.onClick.RemoveAllListeners();
        mDownloadButton.onClick.AddListener(onClickCreateModel);
    }

    /// <summary>
    /// Maps the model manager's state onto the button: NotStart and LoadWithError allow a download,
    /// NotLoadButCached and Loaded allow placing the model.
    /// </summary>
    private void InitDownloadState()
    {
        // Without a model name there is nothing to look up, so the cell falls back to the download
        // look; a click then only logs the same error.
        if (m_ProductBaseData.model_name == null)
        {
            Debuger.LogError("m_ProductBaseData model name is null : " +
                             m_ProductBaseData.goods_name);
            NotStartStateFunc();
            return;
        }

        // When HouseDesignManager.instance is null, the button keeps whatever look and listeners
        // it already had.
        if (HouseDesignManager.instance != null)
        {
            modelLoadingState =
                HouseDesignManager.instance.IsModelAvailble(m_ProductBaseData.model_name);

            //如果是loading就开始监听他的进度条
            if (modelLoadingState == LoadingState.Loading)
            {
                // The load was already running before this cell was set, so the cell only follows
                // its progress.
                LoadingStateFunc();
                StartCoroutine(trackLoadingProgress());
            }
            else if (modelLoadingState == LoadingState.NotStart)
            {
                NotStartStateFunc();
            }
            else if (modelLoadingState == LoadingState.LoadWithError)
            {
                NotStartStateFunc();
            }
            else if (modelLoadingState == LoadingState.NotLoadButCached)
            {
                LoadedStateFunc();
            }
            else if (modelLoadingState == LoadingState.Loaded)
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
    /// Re-reads the state instead of trusting modelLoadingState, because it may have changed since
    /// InitDownloadState ran. Only NotStart and LoadWithError start a download. Loading just
    /// attaches the tracker, and the cached or loaded states switch to the place-model look.
    /// </summary>
    private void OnClickDownloadButton()
    {
        if (m_ProductBaseData.model_name == null)
        {
            Debuger.LogError("m_ProductBaseData model name is null : " +
                             m_ProductBaseData.goods_name);
            return;
        }
        if (HouseDesignManager.instance != null)
        {
            bool isStartDownload = false;
            Debuger.Log("HouseDesignManager.instance, get isModelAvailble!");
            modelLoadingState =
                HouseDesignManager.instance.IsModelAvailble(m_ProductBaseData.model_name);
            if (modelLoadingState == LoadingState.Loading)
            {
                LoadingStateFunc();
                StartCoroutine(trackLoadingProgress());
            }
            else if (modelLoadingState == LoadingState.NotStart)
            {
                isStartDownload = true;
                LoadingStateFunc();
            }
            else if (modelLoadingState == LoadingState.LoadWithError)
            {
                isStartDownload = true;
                LoadingStateFunc();
            }
            else if (modelLoadingState == LoadingState.NotLoadButCached)
            {
                // Only this path sets the label; the other states leave download_state_text
                // unchanged.
                download_state_text.text = "选择使用";
                LoadedStateFunc();
            }
            else if (modelLoadingState == LoadingState.Loaded)
            {
                LoadedStateFunc();
            }
            else
            {
                Debuger.Log("你用的什么状态？？？下载状态~");
            }

            //开始下载
            if (isStartDownload)
            {
                //开始下载模型
                HouseDesignManager.instance.LoadFurnitureModel(m_ProductBaseData.model_name);
                // The tracker starts after LoadFurnitureModel, so its first check comes after the
                // load was requested.
                StartCoroutine(trackLoadingProgress());
            }
        }
    }

    /// <summary>
    /// Waits for the end of one frame before the first check. It then reads the progress every 0.05
    /// s, waits, and applies the value, so the fill trails by one step. Once the state leaves
    /// Loading, LoadWithError restores the download look. Any other state, NotStart included, shows
    /// the ready look.
    /// </summary>
    public IEnumerator trackLoadingProgress()
    {
        //加载要耗费几帧····

        //所以等待不销毁队列销毁。。就可以判断有无在加载队列里面
        yield return new WaitForEndOfFrame();

        LoadingStateFunc();

        while (HouseDesignManager.instance.isModelAvailble(m_ProductBaseData) ==
               LoadingState.Loading)
        {
            float progress =
                HouseDesignManager.instance.mModelManager.getDownloadProgress(
                    m_ProductBaseData.model_name);
            yield return new WaitForSeconds(0.05f);
            mProgressStateImage.fillAmount = progress;
        }
        modelLoadingState =
            HouseDesignManager.instance.IsModelAvailble(m_ProductBaseData.model_name);
        if (modelLoadingState == LoadingState.LoadWithError)
        {
            NotStartStateFunc();
        }
        else
        {
            LoadedStateFunc();
        }
    }

    /// <summary>
    /// Places the model built from the product data. Without a HouseDesignManager it only logs.
    /// </summary>
    public virtual void onClickCreateModel()
    {
        if (HouseDesignManager.instance != null)
        {
            HouseDesignManager.instance.createFurnitureModel(m_ProductBaseData);
        }
        else
        {
            Debuger.LogError("Need implement other type data onClickCreateModel");
        }
    }

    /// <summary>
    /// The favour listener is added once here and SetProductBaseData never touches it, so a cell
    /// that is given other products keeps a single handler.
    /// </summary>
    private void Start()
    {
        if (m_FavorButton)
        {
            m_FavorButton.onClick.AddListener(setFavorState);
        }
    }

    /// <summary>
    /// Reloads the thumbnail each time the cell is enabled again, which pairs with OnDisable
    /// resetting the loader. With no goods_thumb it loads an empty URL instead. Before any data is
    /// set it does nothing.
    /// </summary>
    public virtual void OnEnable()
    {
        if (m_ProductBaseData != null)
        {
            if (m_ProductBaseData.goods_thumb != null)
            {
                loadImage(product_icon_image, UrlManager.GetMallImageUrl(m_ProductBaseData.goods_thumb));
            }
            else
            {
                Debuger.LogError("返回的商品列表里面商品的信息里面没有图片信息");
                loadImage(product_icon_image, string.Empty);
            }
        }
    }


    /// <summary>
    /// Resets the icon to white, so a hidden cell does not keep the previous product's picture.
    /// </summary>
    public virtual void OnDisable()
    {
        ImageLoader _image_loader = product_icon_image.GetComponent<ImageLoader>();
        if (_image_loader != null)
            _image_loader.ResetToWhite();
    }

    private event EventHandler OnPointerDownEvent;

    private event EventHandler OnPointerUpEvent;

    private event EventHandler OnPointerExitEvent;

    private event EventHandler OnPointerEnterEvent;

    public static event EventHandler OnAnyPointerDownEvent;

    public static event EventHandler OnAnyPointerUpEvent;

    public static event EventHandler OnAnyPointerExitEvent;

    public static event EventHandler OnAnyPointerEnterEvent;


    /// <summary>
    /// Listeners of the static event receive the cell as sender and must check it themselves.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        mousePressedView = this;

        // event
        if (OnAnyPointerDownEvent != null)
            OnAnyPointerDownEvent.Invoke(this, EventArgs.Empty);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        mousePressedView = null;

        // event
        if (OnAnyPointerUpEvent != null)
            OnAnyPointerUpEvent.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Exit hides the optional ActiveOrDisactiveList on this object; enter shows it again.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        ActiveOrDisactiveList list =
            GetComponent<ActiveOrDisactiveList>();
        if (list != null)
            list.DisActive();
        // event
        if (OnAnyPointerExitEvent != null)
            OnAnyPointerExitEvent.Invoke(this, EventArgs.Empty);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        ActiveOrDisactiveList list =
            GetComponent<ActiveOrDisactiveList>();
        if (list != null)
            list.SetActive();

        // Runs before the enter event is raised, so listeners see the popup already closed for
        // other products.
        CloseSmallFurnitureInfoView();

        // event
        if (OnAnyPointerEnterEvent != null)
            OnAnyPointerEnterEvent.Invoke(this, EventArgs.Empty);
    }
}
