/*
 * Builds the shopping-cart list shown in an EnhancedScroller and keeps a running total price. Each
 * time the object is enabled, RefreshData clears the rows and makes one CartUIData per product key
 * in HouseDesignManager's dictionary, with the count of placed objects as its quantity.
 * AddPresetFurniture then adds active preset scene objects, loading their product data first. A
 * preset whose product id is already listed raises that row's quantity instead of adding a second
 * row. CartUIView cells draw one row each and hand their row back to ProductInCartList for
 * deletion, which takes quantity × price off the total. Prices are kept as strings and read with
 * float.Parse.
 */
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using ElraNix;
using ElraNix.DataNotConfuser;
using ElraNix.Pack;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace ElraNix
{
    namespace LabelList
    {
        /// <summary>
        /// One cart row. price holds shop_price with spaces and ￥ trimmed from both ends, so
        /// float.Parse can read it for the row and list totals.
        /// </summary>
        public class CartUIData
        {
            public string id;
            public string icon_url;
            public string name;
            public string price;
            public int shopnum;
            /// <summary>
            /// The placeholder stays only if nothing assigns size; both builders in
            /// ProductInCartList assign specifications, which may be null.
            /// </summary>
            public string size="- - - ";
        }
    }
}
namespace ElraNix
{
    namespace LabelList
    {
    /// <summary>
    /// Scroller cell for one cart row. It keeps the row it was given so its delete button can hand
    /// that same instance back to the owning list.
    /// </summary>
    public class CartUIView : EnhancedScrollerCellView
        {
            /// <summary>
            /// Row from the last SetData call; RemoveFurnitureFromCart looks for this instance in
            /// the list.
            /// </summary>
            protected CartUIData data;

            [SerializeField]
            Image m_ProductImage;

            [SerializeField]
            Text m_ProductNameText;

            public Text m_ProductSizeText;

            public Text m_ProductPriceText;

            public Text m_ShopNumberText;

            public Text m_TotalPriceText;

            public Button m_DeleteButton;

            void Start()
            {
                // The listener is added once, but scrollers reuse cell views, so a press acts on
                // whichever row SetData bound last.
                m_DeleteButton.onClick.AddListener(DeleteThisProduct);
            }

            /// <summary>
            /// Fills every text from the row and starts the icon download. float.Parse throws if
            /// price is empty or not a number, leaving the later fields and the image unset.
            /// </summary>
            public virtual void SetData(CartUIData _data)
            {
                data = _data;
                m_ProductNameText.text = _data.name;
                m_ProductSizeText.text = _data.size;
                m_ProductPriceText.text = _data.price;
                m_ShopNumberText.text = _data.shopnum.ToString();
                // Row total is quantity × unit price, e.g. shopnum 3 and price "199.5" give
                // "598.5".
                m_TotalPriceText.text = (_data.shopnum * float.Parse(_data.price)).ToString();
                // The size text was already written above, so a null size only adds a log line
                // here.
                if (_data.size != null)
                {
                    m_ProductSizeText.text = _data.size;
                }
                else
                {
                    Debuger.Log("For product: " + _data.name + " size is null!");
                }
                // icon_url holds a path that UrlManager turns into a full image address before
                // loading.
                LoadProductImage(UrlManager.GetMallImageUrl(_data.icon_url));
            }

            /// <summary>
            /// Reuses the ImageLoader on the image object or adds one, so repeated calls on a
            /// recycled cell do not stack loaders.
            /// </summary>
            public void LoadProductImage(string _abs_url)
            {
                gameObject.SetActive(true);
                ImageLoader _loader = m_ProductImage.GetComponent<ImageLoader>();
                if (_loader == null)
                {
                    _loader = m_ProductImage.gameObject.AddComponent<ImageLoader>();
                }
                _loader.loadImage(_abs_url);
            }
            private void DeleteThisProduct()
            {
                // Deletion goes through the nearest ProductInCartList up the hierarchy, so the
                // cell must sit under that component.
                GetComponentInParent<ProductInCartList>().RemoveFurnitureFromCart(data);
            }
        }

    /// <summary>
    /// Scroller delegate that owns the cart rows and the running total. Rows are rebuilt on every
    /// enable and removed through cells.
    /// </summary>
    public class ProductInCartList : MonoBehaviour, IEnhancedScrollerDelegate
        {

            /// <summary>
            /// Created in OnEnable if missing, and cleared at the start of each refresh so
            /// re-enabling does not duplicate rows.
            /// </summary>
            public SmallList<CartUIData> _data;
            public EnhancedScroller scroller;

            public EnhancedScrollerCellView CartUIViewPrefab;

            public string resourcePath;

            public Text m_TotalPriceText;

            /// <summary>
            /// Running sum of quantity × price. RefreshData, AddPresetFurniture, AddFurnitureToCart
            /// and RemoveFurnitureFromCart all update it, and it is reset only at the start of a
            /// refresh.
            /// </summary>
            float totalprice = 0;

            /// <summary>
            /// Characters trimmed from both ends of shop_price, e.g. " ￥128 " becomes "128".
            /// </summary>
            char[] mPriceTrim = { ' ', '￥' };

            [SerializeField]
            Button m_OneKeyOrderButton;
            
            void Start()
            {
                // The scroller asks this delegate for counts and cells when ReloadData runs.
                scroller.Delegate = this;

                m_OneKeyOrderButton.onClick.AddListener(OnClickOneKeyOrder);
            }

            void OnEnable()
            {
                // An existing list is kept across enables and is cleared by RefreshData instead.
                if (_data == null)
                {
                    _data = new SmallList<CartUIData>();
                }

                // Rebuilds the cart from the current scene every time the panel is shown.
                StartCoroutine(RefreshData());
            }

            /// <summary>
            /// Coroutine that rebuilds rows and total. A missing or empty dictionary still adds
            /// preset furniture. The total text and the scroller are updated only after presets
            /// finish loading.
            /// </summary>
            private IEnumerator RefreshData()
            {
                Debuger.Log("RefreshData!!!!");
                // Clearing first means rows from an earlier refresh never stay. Every branch below
                // resets totalprice to 0 before adding.
                _data.Clear();
                var data_obj_list_dict = HouseDesignManager.instance.data_obj_list_dict;
                if (data_obj_list_dict == null)
                {
                    totalprice = 0;
                    yield return StartCoroutine(AddPresetFurniture());
                    m_TotalPriceText.text = "总价 ：￥" + totalprice;
                    scroller.ReloadData();
                    yield break;
                }

                if (data_obj_list_dict.Count == 0)
                {
                    totalprice = 0;
                    yield return StartCoroutine(AddPresetFurniture());
                    m_TotalPriceText.text = "总价 ：￥" + totalprice;
                    scroller.ReloadData();
                    yield break;
                }
                totalprice = 0;
                // Each key is a product's data and each value holds the scene objects placed for
                // it. Their count becomes the row quantity.
                foreach (KeyValuePair<UIData, List<GameObject>> kv in data_obj_list_dict)
                {
                    //获取kv.Value的长度
                    //extend UIData to CartUIData 
                    CartUIData cart = new CartUIData();
                    // A key maps to one row, so a product placed twice gives shopnum 2 and not two
                    // rows.
                    cart.shopnum = kv.Value.Count;
                    // Types with an empty object list are skipped, so no zero-quantity rows
                    // appear, and so are keys that are not ProductBaseData.
                    if (cart.shopnum == 0 || !(kv.Key is ProductBaseData))
                    {
                        continue;
                    }


                    // If reading the thumbnail fails, the error is logged and the row is still
                    // added, without an icon path.
                    try
                    {
                        cart.icon_url = (kv.Key as ProductBaseData).goods_thumb;
                    }
                    catch(Exception e)
                    {
                        Debuger.LogError(e.ToString());
                    }

                    cart.id = (kv.Key as ProductBaseData).goods_id;
                    cart.name = (kv.Key as ProductBaseData).goods_name;
                    // E.g. shop_price "￥128 " is stored as "128".
                    cart.price = (kv.Key as ProductBaseData).shop_price.Trim(mPriceTrim);
                    // Same value as assigned before the skip check.
                    cart.shopnum = kv.Value.Count;
                    cart.size = (kv.Key as ProductBaseData).specifications;
                    Debuger.LogError("这里需要增加尺寸信息！");

                    Debuger.LogError("shop price: " + cart.price + " after trim: " + cart.price.Trim(mPriceTrim) + " , id: " + cart.id);
                    // Adds quantity × unit price, e.g. 2 × "128" adds 256. If float.Parse throws,
                    // the coroutine stops before the total text and ReloadData run.
                    totalprice = cart.shopnum * float.Parse(cart.price.Trim(mPriceTrim)) + totalprice;
                    _data.Add(cart);
                }

                //把预设场景的物体添加进购物车列表
                yield return StartCoroutine(AddPresetFurniture());

                // Written after presets are added, so the shown total includes them.
                m_TotalPriceText.text = "总价 ：￥" + totalprice;
                // ReloadData makes the scroller ask again for GetNumberOfCells and GetCellView.
                scroller.ReloadData();
                yield return null;
            }

            /// <summary>
            /// Walks the preset scene objects and adds each active one with a non-blank id. A
            /// product already listed by id gets one more unit on its row; otherwise a new row with
            /// quantity 1 is added. Objects whose data does not reach Loaded are skipped.
            /// </summary>
            private IEnumerator AddPresetFurniture()
            {
                // With no preset manager, nothing is added and the total is unchanged.
                if (PreSceneManager.instance == null)
                {
                    yield break;
                }

                if (PreSceneManager.instance.productList != null)
                {
                    // The count is read once, although the loop yields across frames while data
                    // loads.
                    int len = PreSceneManager.instance.productList.Count;
                    if (len == 0)
                    {
                        yield break;
                    }
                    for (int i = 0; i < len; i++)
                    {
                        // Inactive preset objects are not counted as being in the cart.
                        if (PreSceneManager.instance.productList[i].activeSelf)
                        {
                            GameObject _obj = PreSceneManager.instance.productList[i];

                            PresetProductBehaviour _preset = _obj.GetComponent<PresetProductBehaviour>();

                            if (_preset == null)
                            {
                                continue;
                            }
                            // A null or whitespace-only id cannot be loaded, so such objects are
                            // skipped.
                            if (_preset.id == null)
                            {
                                continue;
                            }
                            if (_preset.id.Trim().Equals(string.Empty))
                            {
                                continue;
                            }

                            // The product data is loaded through a ProductBaseDataBehaviour, which
                            // is added if the object lacks one.
                            ProductBaseDataBehaviour _basedataBehaviour = _obj.GetComponent<ProductBaseDataBehaviour>();
                            if (_basedataBehaviour == null)
                            {
                                _basedataBehaviour = _obj.AddComponent<ProductBaseDataBehaviour>();
                            }

                            // A load starts only when one is neither done nor running, so a
                            // reopened cart does not send a second request. A short wait follows
                            // the start.
                            if (_basedataBehaviour.m_LoadingState != LoadingState.Loaded && _basedataBehaviour.m_LoadingState != LoadingState.Loading)
                            {
                                _basedataBehaviour.LoadProductBaseData(_preset.id);
                                yield return new WaitForSeconds(0.02f);
                            }

                            // Polls once per frame until the state leaves Loading.
                            while (_basedataBehaviour.m_LoadingState == LoadingState.Loading)
                            {
                                yield return null;
                            }
                            // Any state other than Loaded after waiting, such as a failed load,
                            // skips this object.
                            if (_basedataBehaviour.m_LoadingState == LoadingState.Loaded)
                            {
                                // When the id is already listed, AddFurnitureToCart has already
                                // raised that row's quantity and the total.
                                bool _alreadyListed = AddFurnitureToCart(_basedataBehaviour.productBaseData.goods_id);
                                if (_alreadyListed)
                                {
                                    continue;
                                }
                                else
                                {
                                   
                                    //extend UIData to CartUIData 
                                    CartUIData cart = new CartUIData();
                                    cart.shopnum = 1;
                                    if (cart.shopnum == 0)
                                    {
                                        continue;
                                    }

                                    try
                                    {
                                        cart.icon_url = _basedataBehaviour.productBaseData.goods_thumb;
                                    }
                                    catch (Exception e)
                                    {
                                        Debuger.LogError(e.ToString());
                                    }

                                    cart.id = _basedataBehaviour.productBaseData.goods_id;
                                    cart.name = _basedataBehaviour.productBaseData.goods_name;
                                    cart.price = _basedataBehaviour.productBaseData.shop_price.Trim(mPriceTrim);

                                    cart.shopnum = 1;
                                    cart.size = _basedataBehaviour.productBaseData.specifications;

                                    // A new preset row adds exactly one unit price to the total.
                                    totalprice = cart.shopnum * float.Parse(cart.price.Trim(mPriceTrim)) + totalprice;

                                    _data.Add(cart);
                                }
                            }


                        }
                    }

                }
            }

            /// <summary>
            /// 添加产品到购物车列表
            /// </summary>
            /// <param name="id"></param>
            /// <returns></returns>
            private bool AddFurnitureToCart(string id)
            {
                // Linear search by id. The first match gets one more unit and its unit price added
                // to the total, e.g. price "99" and total 300 give 399. Returns false with nothing
                // changed when no row matches. id must not be null, since Equals is called on it.
                int len = _data.Count;
                for (int i = 0; i < len; i++)
                {
                    if (id.Equals(_data[i].id))
                    {
                        _data[i].shopnum += 1;
                        totalprice = float.Parse(_data[i].price) + totalprice;
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// 从购物车列表删除产品: the row leaves the list and its quantity × price leaves the
            /// total.
            /// </summary>
            public void RemoveFurnitureFromCart(CartUIData _cart)
            {
                // Total and view change only if the row was in the list, e.g. shopnum 2 at price
                // "50" takes 100 off the total.
                if (_data.Remove(_cart))
                {
                    totalprice = totalprice - _cart.shopnum * float.Parse(_cart.price);
                    m_TotalPriceText.text = "总价 ：￥" + totalprice;
                    scroller.ReloadData();
                }
            }

            /// <summary>
            /// 下单按钮，将向服务器发送下单请求！
            /// </summary>
            private void OnClickOneKeyOrder()
            {
                // The order request runs as a coroutine on this component, so it stops if this
                // object is disabled.
                StartCoroutine(APIConnection.instance.OneKeyConfirm());
            }

            public int GetNumberOfCells(EnhancedScroller scroller)
            {
                // Before OnEnable creates the list, the scroller sees zero cells.
                if (_data != null)
                {
                    return _data.Count;
                }
                return 0;
            }

            /// <summary>
            /// Every row is 120 units tall, whichever branch is taken.
            /// </summary>
            public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
            {
                if (_data[dataIndex] is CartUIData)
                {
                    return 120;
                }

                return 120;
            }

            /// <summary>
            /// Gets a recycled or new cell from the prefab. The prefab must carry CartUIView, or
            /// the cast gives null and SetData throws.
            /// </summary>
            public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
            {
                // find the cellView
                CartUIView cellView = scroller.GetCellView(CartUIViewPrefab) as CartUIView;

                cellView.SetData(_data[dataIndex]);

                return cellView;
            }
        }
    }
}
