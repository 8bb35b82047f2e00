/*
 * Shows one product's details: name, prices, stock, brand, article number, description, favourite
 * mark and images. loadDataById stores the goods id and starts an authenticated POST. On success,
 * the first item of the response goes through setUIData, which picks an overload by runtime type
 * to fill the texts. Each fill ends by resizing the scroll area once layout has run. The favourite
 * button changes the mark and reports it to the server for the stored id, and refreshUI repeats
 * the request for that id.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;
using LitJson;
using BestHTTP;
using ElraNix.ImageList;
using ElraNix.DataNotConfuser;

namespace ElraNix
{



    public class ProductDetailsUI : UIInterface
    {

        public static ProductDetailsUI instance;
        public Image displayImage;
        public Text tileText;
        public Text priceText;
        public Text vippriceText;
        public Text stockText;
        public Text brandText;
        public Text articleNumberText;
        public Text descriptionText;
        public ImageIconList imageIconList;
        public Button favorButton;
        public Button backBtn;

        /// <summary>
        /// Goods id from the last loadDataById call; refreshUI and the favourite call both use it.
        /// </summary>
        private string m_ProductId;

        [SerializeField]
        private RectTransform scrollerRect;

        [SerializeField]
        private RectTransform textDesRect;

        //==================================
        public override void loadDataById(string _id, int _type = 2)
        {
            // Stored before the request starts, so a favourite click during loading already
            // targets the new product.
            m_ProductId = _id;
            base.loadDataById(_id, _type);
            StartCoroutine(loadProductDetailsDataThread(_id));
        }

        public void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Height of the scroll area before any description was added; -1 means it has not been
        /// captured yet.
        /// </summary>
        float origin_height = -1;
        void OnEnable()
        {
        }
        public override void refreshUI()
        {
            // Reloads the product last requested, using type 2 as the favourite call does.
            loadDataById(m_ProductId, 2);
        }

        public void Start()
        {
            favorButton.onClick.AddListener(setFavorState);
        }

        /// <summary>
        /// Sets the favor state.	设置“收藏”按钮状态
        /// </summary>
        public void setFavorState()
        {

            if (favorButton != null)
            {
                // The component's state is changed first and read afterwards, so the server
                // receives the state as it is after the click.
                favorButton.GetComponent<FavorStateSetting>().setFavorState();
				bool isFavor = favorButton.GetComponent<FavorStateSetting>().isFavor;
                APIConnection.instance.changeFavorState(2, m_ProductId, isFavor);

            }
        }
        public override void setUIData(UIData _data)
        {
            // ProductDetailsData is tested first; any other type is ignored.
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

        /// <summary>
        /// 新版商品详细
        /// </summary>
        void setProductDetails(ProductDetailsBaseData _data)
        {
            tileText.text = _data.goods_name;
            priceText.text = _data.shop_price;
            vippriceText.text = _data.user_price;
            stockText.text = _data.goods_number;
            brandText.text = _data.brand_name;
            articleNumberText.text = _data.goods_sn;
            Debuger.Log("descriptionText.rectTransform.rect.height : " + descriptionText.rectTransform.rect.ToString());
            descriptionText.text = _data.model_brief;


            if (favorButton != null)
            {
                // The favourite mark follows the server's if_collect.
                favorButton.GetComponent<FavorStateSetting>().setFavorState("1".Equals(_data.if_collect));
            }

            // Without at least one picture, the gallery and main image keep what they showed
            // before; otherwise the gallery gets the whole data and the main image uses the first
            // picture's URL through GetMallImageUrl.
            if (_data.goods_pictures != null && _data.goods_pictures.Count >= 1)
            {
                imageIconList.setDataList(_data, HouseInfoType.House);
                setDisplayImage(UrlManager.GetMallImageUrl(_data.goods_pictures[0].img_url));
            }

            StartCoroutine(setScrollerRect());
        }

        void setProductDetails(ProductDetailsData _data)
        {
            // Logs an error on every call, then fills the texts from this type's field names.
            Debuger.LogError("请不要用这个函数！！！");
            tileText.text = _data.productname;
            priceText.text = _data.price;
            vippriceText.text = _data.vipprice;
            stockText.text = _data.stock;
            brandText.text = _data.brand;
            articleNumberText.text = _data.articlenumber;
            Debuger.Log("descriptionText.rectTransform.rect.height : " + descriptionText.rectTransform.rect.ToString());
            descriptionText.text = _data.description;


            if (favorButton != null)
            {
                favorButton.GetComponent<FavorStateSetting>().setFavorState(_data.isfavor);
            }

            // The icon and image URL lists must both exist and have equal length, or neither the
            // gallery nor the main image is updated. Example: three icons and two images leave
            // both unchanged.
            if (_data.producticonurls != null && _data.productimageurls != null && _data.producticonurls.Count == _data.productimageurls.Count)
            {
                imageIconList.setDataList(_data.producticonurls, _data.productimageurls);
                if (_data.productimageurls.Count >= 1)
                    setDisplayImage(_data.productimageurls[0]);
            }

            StartCoroutine(setScrollerRect());
        }

        public void setDisplayImage(string url)
        {
            ImageLoader imageloader = displayImage.gameObject.GetComponent<ImageLoader>();
            // Without an ImageLoader on the image object, no image is loaded.
            if (imageloader != null)
            {
                imageloader.loadImage(url);
            }
        }

        IEnumerator setScrollerRect()
        {
            // Waiting until the end of the frame lets the description text's rect take its new
            // size before it is measured.
            yield return new WaitForEndOfFrame();
            // Only the first run captures the base height, so each later resize starts from it and
            // heights do not add up across products. Example: a base of 600 and a description of
            // 250 give 890.
            if (origin_height == -1)
            {
                origin_height = scrollerRect.sizeDelta.y;
            }
			scrollerRect.sizeDelta = new Vector2(scrollerRect.sizeDelta.x, origin_height + textDesRect.sizeDelta.y + 40);
        }
            
        public IEnumerator loadProductDetailsDataThread(string _id)
        {

            HTTPRequest request = new HTTPRequest(new System.Uri(UrlManager.GetProductDetailsUrl()), HTTPMethods.Post);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("token", LoginUI.userData.data.token);
            request.AddField("goods_id", _id);
            request.Send();
            yield return StartCoroutine(request);
            // With no response the result is null and nothing is applied.
            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("resutl =》" + result);
            if (result != null)
            {
                try
                {
                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    if (predata.code.Equals("1000"))
                    {
                    }
                    else if (predata.code.Equals("1001"))
                    {
						ProductDetailsData2 product = JsonMapper.ToObject<ProductDetailsData2>(result);

                        // Only the first item of the data list is shown; null or empty data
                        // changes nothing.
                        if (product.data !=null && product.data.Count != 0)
                        {
                            setUIData(product.data[0]);
                        }
                    }
                    else
                    {
                        // Every code other than 1000 and 1001, 1002 included, leads to a new login
                        // here.
                        StaticFunction.ReLogIn("Oops, 帐号在别处登录，请重新登录！");
                    }
                }
                catch (System.Exception e)
                {
                    Debuger.Log(e.ToString());
                }
            }
            yield return null;

        }
    }
}
