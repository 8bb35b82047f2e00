/*
 * Shows a paged product list that switches between all products and the user's favorites.
 * loadDataThread posts the user, page size, page, category and token to the URL from getLoadUrl,
 * which follows m_DisplayFavorList. Code 1001 maps the reply to the product or favorites type, and
 * setUIData sends it to the matching setFurnitureListData overload, which fills item slots and
 * sets up the page control. Code 1002 hides every slot, and codes other than 1000 trigger a
 * re-login. The two tab buttons flip m_DisplayFavorList and the tab highlight. Clicking the tab
 * that is already selected toggles m_HideGameObjectList and reloads page 0 when it shows them
 * again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using ElraNix;
using BestHTTP;
using ElraNix.DataNotConfuser;

namespace ElraNix
{
	public class ProductListUI : VirtualListUI<ProductListDataJson>
	{
        /// <summary>
        /// Set in Awake, so it is null until a ProductListUI has woken and then refers to the one
        /// that woke last.
        /// </summary>
        public static ProductListUI instance;
        public LabelList.AdaptiveLabelView m_SelectedAdaptiveLabelView;

        /// <summary>
        /// Keeps the last favorites reply mapped in loadDataThread; product replies go into the
        /// inherited listData instead.
        /// </summary>
        private FavorProductListDataJson m_FavorProductListDataJson;

        /// <summary>
        /// False lists all products and true lists favorites. It picks the URL in getLoadUrl, the
        /// JSON type in loadDataThread and the count field read in setFurnitureListData.
        /// </summary>
        private bool m_DisplayFavorList;

        public Button m_DisplayProductButton;
        public Button m_DisplayFavorButton;

        //主要用于刷新分类的标签界面
        public ClassifyTypeManager m_ClassifyTypeManager;

        [SerializeField]
        private Button m_ActionExtentionButton;
        [SerializeField]
        private GameObject m_ActionExtentPanel;

        //当选择【收藏/模型】的时候需要隐藏起来的Objects，看着复杂的原因是：
        //选中【收藏】的时候需要隐藏3个，选中【模型】的时候只需要隐藏1个
        [SerializeField]
        private List<GameObject> m_HideGameObjectList = new List<GameObject>();

        public void Awake() {
            instance = this;
        }

        public void Start()
        {
            // Starts with the product tab highlighted and the favorites tab plain, matching the
            // default false of m_DisplayFavorList.
            InitSelectedButton();
            m_ActionExtentionButton.onClick.AddListener(OnClickExtentionPanel);
        }

        public override string getLoadUrl()
        {
            // Read again for every request, so a load after a tab switch goes to the matching
            // endpoint.
            if (m_DisplayFavorList) {
                return UrlManager.GetFavorFurnitureListUrl();
            }
            else {
                return UrlManager.GetFurnitureListUrl();
            }
        }

        public override void setUIData(UIData _data)
        {
            // Null means the server sent code 1002; every item slot is hidden, and the page
            // control only on the first page (0).
            if (_data == null) {
                for (int i = 0, count = uis.Count; i < count; ++i) {
					uis[i].gameObject.SetActive(false);
                }
                if (currentPage == 0) {
                    m_UITurnPage.gameObject.SetActive(false);
                }
            }
            else {

                if (_data is ProductListDataJson) {
                    setFurnitureListData(_data as ProductListDataJson);
                }
                else if (_data is FavorProductListDataJson) {
                    setFurnitureListData(_data as FavorProductListDataJson);
                }
            }
        }

        public void setFurnitureListData(ProductListDataJson _data) {

            // Limits the shown items to the number of slots. With 20 slots, 25 goods fill all 20,
            // while 5 goods fill 5 and hide the other 15.
            int size = _data.data.goodslist.Count;
            if (size > uis.Count)
                size = uis.Count;
            for (int i = 0; i < size; ++i) {
                uis[i].gameObject.SetActive(true);
                uis[i].setUIData(_data.data.goodslist[i]);
            }
            if (size < uis.Count) {
                for (int i = uis.Count, j = size; j < i; ++j) {
                    uis[j].gameObject.SetActive(false);
                }
            }

            try {
                int total_num = 0;
                // Even in the product overload, the favorites mode reads the string total_num. An
                // empty or non-numeric value makes int.Parse throw, and the catch below logs the
                // error.
                if (m_DisplayFavorList) {
                    total_num = int.Parse(_data.data.total_num);
                }
                else {
                    total_num = _data.data.count;
                }

                // Returning here skips the scroll reset at the end and leaves the page control as
                // it was.
                if (total_num == 0)
                    return;
                // Rounds up to whole pages. With 45 items and page_num 20, this gives 2, and the
                // remainder 5 raises it to 3.
                int total_page = total_num / page_num;

                Debuger.Log("total_num: " + total_num + " , page_num:" + page_num + " , _total_page:" + total_page);

                if (total_num % page_num != 0) {
                    total_page += 1;
                }

                Debuger.Log("_total_page :" + total_page);
                m_UITurnPage.Init(total_page);

                m_UITurnPage.gameObject.SetActive(true);

            }
            catch (System.Exception e) {
                Debuger.LogError(e.ToString());
            }
            // 1.0 is the top of a ScrollRect, so each new page starts scrolled to its first item.
            m_ScrollRect.verticalNormalizedPosition = 1.0f;
        }

        public override IEnumerator loadDataThread(int _page)
        {
            string get_url = getLoadUrl();
            HTTPRequest request = new HTTPRequest(new System.Uri(get_url), HTTPMethods.Post);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("page_num", page_num.ToString());
            request.AddField("page", _page.ToString());

            // The category filter comes from the inherited search_style_id, so the same filter
            // applies in both tabs.
            request.AddField("cat_id", search_style_id);

            request.AddField("token", LoginUI.userData.data.token);

            Debuger.Log("URL: "+getLoadUrl());
            
            request.Send();

            // Waits for the request to finish before Response is read; a null response leaves the
            // list unchanged.
            yield return StartCoroutine(request);
            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("resutl =》" + result);
            Debuger.Log("Request: " + request.ToString());
            if (result != null) {
                try {
                    // Maps the text once to read only code, then maps it again below to the full
                    // type that code and the tab call for.
                    PreUIData predata = LitJson.JsonMapper.ToObject<PreUIData>(result);

                    // Code 1000 changes nothing, so the slots keep the previous page's items.
                    if (predata.code.Equals("1000")) {
                        //没有该商品信息

                    }
                    else if (predata.code.Equals("1001")) {

                        if (m_DisplayFavorList) {
                            m_FavorProductListDataJson = LitJson.JsonMapper.ToObject<FavorProductListDataJson>(result);
                            setUIData(m_FavorProductListDataJson);
                        }
                        else {
                            listData = LitJson.JsonMapper.ToObject<ProductListDataJson>(result);
                            setUIData(listData);
                        }

                    }
                    else if (predata.code.Equals("1002")) {
                        // Null routes to the branch of setUIData that hides every slot.
                        setUIData(null);
                    }
                    else {
                        // Any other code forces a new login. A reply with no code makes Equals
                        // throw, and the catch below only logs it.
                        StaticFunction.ReLogIn("Oops, 帐号在别处登录，请重新登录！");
                    }
                }
                catch (System.Exception e) {
                    Debuger.Log(e.ToString());
                }
            }

            yield return null;
        }


        /// <summary>
        /// Same filling and paging as the product overload, but it reads data.list, always parses
        /// total_num and marks each item as collected.
        /// </summary>
        public void setFurnitureListData(FavorProductListDataJson _data) {

            int size = _data.data.list.Count;
            if (size > uis.Count)
                size = uis.Count;
            for (int i = 0; i < size; ++i) {
                uis[i].gameObject.SetActive(true);
                ProductBaseData productData = _data.data.list[i];
                // Every entry in this list is a favorite, so if_collect is set to "1" on the
                // mapped object before the slot draws it.
                productData.if_collect = "1";
                uis[i].setUIData(productData);
            }
            if (size < uis.Count) {
                for (int i = uis.Count, j = size; j < i; ++j) {
                    uis[j].gameObject.SetActive(false);
                }
            }

            try {
                int total_num = 0;
                total_num = int.Parse(_data.data.total_num);
                if (total_num == 0)
                    return;
                int total_page = total_num / page_num;

                Debuger.Log("total_num: " + total_num + " , page_num:" + page_num + " , _total_page:" + total_page);

                if (total_num % page_num != 0) {
                    total_page += 1;
                }

                Debuger.Log("_total_page :" + total_page);
                m_UITurnPage.Init(total_page);

                m_UITurnPage.gameObject.SetActive(true);

            }
            catch (System.Exception e) {
                Debuger.LogError(e.ToString());
            }
            m_ScrollRect.verticalNormalizedPosition = 1.0f;
        }
        
        /// <summary>
        /// 初始化选择按钮
        /// </summary>
        private void InitSelectedButton() {
            // An enabled GradientColor marks the selected tab. Listeners are cleared first so a
            // second call does not register the handlers twice.
            m_DisplayFavorButton.GetComponent<UiEffect.GradientColor>().enabled = false;
            m_DisplayProductButton.GetComponent<UiEffect.GradientColor>().enabled = true;

            m_DisplayProductButton.onClick.RemoveAllListeners();
            m_DisplayProductButton.onClick.AddListener(OnClickDisplayProductButton);

            m_DisplayFavorButton.onClick.RemoveAllListeners();
            m_DisplayFavorButton.onClick.AddListener(OnClickDisplayFavorProductButton);
        }

        private void OnClickDisplayProductButton() {
            Debuger.Log("OnClickDisplayProductButton");
            // On the already selected tab, the click acts as a toggle: it hides the objects if the
            // first one is visible, otherwise it shows them and reloads page 0. Coming from
            // favorites, it shows the objects, changes mode and highlight, and refreshes the
            // classify labels.
            if (m_DisplayFavorList == false)
            {
                // Only the first object's state is checked. An empty list skips the index and
                // always takes the show-and-reload branch.
                if (m_HideGameObjectList.Count != 0 && m_HideGameObjectList[0].activeSelf) {
                    SetHideGameObjectListVisible(false);
                }
                else {
                    SetHideGameObjectListVisible(true);
                    loadData(0);
                }
                return;
            }
            else {
                SetHideGameObjectListVisible(true);
                m_DisplayFavorList = false;
                m_DisplayFavorButton.GetComponent<UiEffect.GradientColor>().enabled = false;
                m_DisplayProductButton.GetComponent<UiEffect.GradientColor>().enabled = true;
                m_ClassifyTypeManager.RefreshUI();

            }

        }

        private void OnClickDisplayFavorProductButton() {
            Debuger.Log("OnClickDisplayFavorProductButton");

            // Mirror of the product tab handler: a click on the selected favorites tab toggles and
            // reloads, and a click from products switches mode and highlight.
            if (m_DisplayFavorList)
            {
                if (m_HideGameObjectList.Count != 0 && m_HideGameObjectList[0].activeSelf) {
                    SetHideGameObjectListVisible(false);
                } else {
                    SetHideGameObjectListVisible(true);
                    loadData(0);
                }
                return;
            }
            else {
                SetHideGameObjectListVisible(true);
                m_DisplayFavorList = true;
                m_DisplayFavorButton.GetComponent<UiEffect.GradientColor>().enabled = true;
                m_DisplayProductButton.GetComponent<UiEffect.GradientColor>().enabled = false;
                m_ClassifyTypeManager.RefreshUI();
            }

        }

        private void SetHideGameObjectListVisible(bool _is_visible) {
            // Sets every listed object to the same state, whatever its current one.
            for (int i= 0, count = m_HideGameObjectList.Count; i<count;++i) {
                m_HideGameObjectList[i].SetActive(_is_visible);
            }
        }
        /// <summary>
        /// 是否显示显示互动形式的额外面板，主要有陈列，试睡， 定制
        /// </summary>
        private void OnClickExtentionPanel() {
            // Each click flips the panel between shown and hidden.
            m_ActionExtentPanel.SetActive(!m_ActionExtentPanel.activeSelf);
        }
    }
}
