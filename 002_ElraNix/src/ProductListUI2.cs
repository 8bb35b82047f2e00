/*
 * Pages the mall's product list, or the user's favourites, into a fixed pool of cells (uis)
 * inherited from VirtualListUI2. loadDataThread posts the user, page size, page, category, token
 * and search name to the URL from getLoadUrl, parses the JSON reply and passes it to setUIData,
 * which fills the cells and sets up the pager. m_DisplayFavorList chooses both the URL and the
 * type the reply is parsed into, and the two header buttons switch it. SearchView2 and the
 * favourites button start searches through the static instance.
 */
using ElraNix;
using BestHTTP;
using LitJson;
using ElraNix.DataNotConfuser;
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using ElraNix.LabelList;

public class ProductListUI2 : VirtualListUI2<ProductListDataJson>
{
    /// <summary>
    /// Set in Awake, so it can be used only after this object has woken; if several copies exist,
    /// the last one to wake wins.
    /// </summary>
    public static ProductListUI2 instance;
    public AdaptiveLabelView m_SelectedAdaptiveLabelView;

    private FavorProductListDataJson m_FavorProductListDataJson;

    /// <summary>
    /// Chooses between favourites and the full list for the URL, the reply type and where the total
    /// count comes from. Only the two header button handlers change it.
    /// </summary>
    private Boolean m_DisplayFavorList = false;

    /// <summary>True while the favourites are listed.</summary>
    public Boolean DisplayFavorList { get { return m_DisplayFavorList; } }

    public ClassifyTypeManager m_ClassifyTypeManager;

    //整个商品列表和收藏夹列表切换按钮
    public UnityEngine.UI.Button m_DisplayProductButton;

    public UnityEngine.UI.Button m_DisplayFavorButton;

    public Color backColor;

    public Color foceColor;

    [SerializeField]
    private UnityEngine.UI.Button m_ActionExtentionButton;

    [SerializeField] private GameObject m_ActionExtentPanel;

    /// <summary>
    /// Objects shown or hidden together by the header buttons. The first entry's active state
    /// decides whether a repeat click hides or shows them.
    /// </summary>
    [SerializeField]
    private List<GameObject> m_HideGameObjectList =
        new List<GameObject>();

    public void Awake()
    {
        instance = this;
        base.Awake();
    }

    public void Start()
    {
        print("ProductListUI2 Start");

        InitSelectedButton();

        // Starts empty: every cell is hidden, and the pager too on page 0. Then page 0 of category
        // "0" with no search name is requested.
        setUIData(null);
        instance.setSearchStyle("0");
        instance.SetSearchName(string.Empty);
        instance.loadData(0);
    }

    /// <summary>
    /// Besides returning the URL, the full-list branch recolours the favourites label to backColor;
    /// the favourites branch changes no colour.
    /// </summary>
    public override String getLoadUrl()
    {
        if (m_DisplayFavorList)
        {
            return UrlManager.GetFavorFurnitureListUrl();
        }
        else
        {
            m_DisplayFavorButton.GetComponent<UnityEngine.UI.Text>().color = backColor;
            return UrlManager.GetFurnitureListUrl();
        }
    }

    public override void setUIData(UIData _data)
    {
        if (_data == null)
        {
            // A null payload hides every cell; the pager is hidden only on the first page (0), so
            // later empty pages keep their pager.
            for (int i = uis.Count, j = 0; j < i; j++)
            {
                uis[j].gameObject.SetActive(false);
            }
            if (currentPage == 0)
            {
                m_UITurnPage.gameObject.SetActive(false);
            }
        }
        else
        {
            if (_data is ProductListDataJson)
            {
                setFurnitureListData(_data as ProductListDataJson);
            }
            else if (_data is FavorProductListDataJson)
            {
                setFurnitureListData(_data as FavorProductListDataJson);
            }
        }
    }

    /// <summary>
    /// Fills at most uis.Count cells, so extra items in goodslist are dropped, and hides the cells
    /// it does not use. In favourites mode the total is parsed from total_num; otherwise it comes
    /// from count.
    /// </summary>
    public void setFurnitureListData(ProductListDataJson _data)
    {
        int _content_count = _data.data.goodslist.Count;
        Debuger.Log("显示商品 数量=" + _content_count);
        if (_content_count > uis.Count)
        {
            _content_count = uis.Count;
        }
        for (int i = 0; i < _content_count; i++)
        {
            uis[i].gameObject.SetActive(true);
            // you setUIData here
            uis[i].setUIData(_data.data.goodslist[i]);
        }
        //隐藏多余的渲染对象
        if (_content_count < uis.Count)
        {
            for (int i = uis.Count, j = _content_count; j < i; j++)
            {
                uis[j].gameObject.SetActive(false);
            }
        }
        // If int.Parse of total_num fails, the catch logs the error and leaves the pager as it
        // was, and the scroll reset below still runs.
        try
        {
            int _total_count = 0;
            if (m_DisplayFavorList)
            {
                _total_count = int.Parse(_data.data.total_num);
            }
            else
            {
                _total_count = _data.data.count;
            }
            // With no items the method returns here, so the pager keeps its old state and the
            // scroll position is not reset.
            if (_total_count == 0)
            {
                return;
            }
            // Pages are rounded up. For example, 25 items with page_num 10 gives 25/10 = 2, and
            // the remainder of 5 adds a page, for 3.
            int _total_page = _total_count / page_num;

            Debuger.Log("total_num: " + _total_count + " , page_num:" + page_num + " , _total_page:" + _total_page);
            if ((_total_count) % page_num != 0)
            {
                _total_page++;
            }

            Debuger.Log("_total_page :" + _total_page);
            m_UITurnPage.Init(_total_page, currentPage);
            m_UITurnPage.gameObject.SetActive(true);
        }
        #region

        catch (Exception e)
        {
            Debuger.LogError(e.ToString());
        }

        #endregion

        // 1 puts the scroll view back at its top.
        m_ScrollRect.verticalNormalizedPosition = 1;
    }

    public override IEnumerator loadDataThread(int _page)
    {
        // The user id and token are read from LoginUI.userData, so this must run after login.
        HTTPRequest request = new HTTPRequest((new Uri(getLoadUrl())), HTTPMethods.Post);

        request.AddField("user_id", LoginUI.userData.data.user_id);
        request.AddField("page_num", page_num.ToString());
        request.AddField("page", _page.ToString());
        request.AddField("cat_id", search_style_id);
        request.AddField("token", LoginUI.userData.data.token);
        request.AddField("search_name", search_name);

        Debuger.LogError("URL: " + getLoadUrl() + " : " + gameObject.name);
        request.Send();
        // Wait until the download is finish
        yield return StartCoroutine(request);

        // With no response, result stays null and the coroutine ends without touching the cells.
        string result = request.Response != null ? request.Response.DataAsText : null;
        Debuger.LogError("resutl =》" + result + ":" + gameObject.name);
        Debuger.Log("Request: " + request.ToString());

        if (result != null)
        {
            try
            {
                PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                // Reply codes: 1001 carries data, 1002 clears the list, 1000 changes nothing, and
                // any other code sends the user to log in again. Parse errors are only logged.
                if (predata.code.Equals("1000"))
                {
                }
                else if (predata.code.Equals("1001"))
                {
                    if (m_DisplayFavorList)
                    {
                        Debuger.Log("显示我的收藏");
                        // The flag is read when the reply arrives, not when the request was sent.
                        m_FavorProductListDataJson = JsonMapper.ToObject<FavorProductListDataJson>(result);
                        setUIData(m_FavorProductListDataJson);
                    }
                    else
                    {
                        Debuger.Log("显示我的商品");
                        listData = JsonMapper.ToObject<ProductListDataJson>(result);
                        setUIData(listData);
                    }
                }
                else if (predata.code.Equals("1002"))
                {
                    setUIData(null);
                }
                else
                {
                    // 账号错误
                    StaticFunction.ReLogIn("Oops, 帐号在别处登录，请重新登录！");
                }
            }
            catch (Exception e)
            {
                Debuger.Log(e.ToString());
            }
        }

        yield return null;
    }

    /// <summary>
    /// Same flow as the product overload, but it reads list and total_num. Each item gets
    /// if_collect "1", so its cell shows as favourited.
    /// </summary>
    public void setFurnitureListData(FavorProductListDataJson _data)
    {
        int _content_count = _data.data.list.Count;
        print("显示收藏 数量=" + _content_count);
        if (_content_count > uis.Count)
        {
            _content_count = uis.Count;
        }
        for (int i = 0; i < _content_count; i++)
        {
            uis[i].gameObject.SetActive(true);
            ProductBaseData _data_product = _data.data.list[i];
            _data_product.if_collect = "1";
            uis[i].setUIData(_data_product);
        }
        //隐藏多余的渲染对象
        if (_content_count < uis.Count)
        {
            for (int i = uis.Count, j = _content_count; j < i; j++)
            {
                uis[j].gameObject.SetActive(false);
            }
        }
        try
        {
            int _total_count = 0;
            _total_count = int.Parse(_data.data.total_num);
            if (_total_count == 0)
            {
                return;
            }
            int _total_page = _total_count / page_num;

            Debuger.Log("total_num: " + _total_count + " , page_num:" + page_num + " , _total_page:" + _total_page);
            if ((_total_count) % page_num != 0)
            {
                _total_page++;
            }

            Debuger.Log("_total_page :" + _total_page);
            m_UITurnPage.Init(_total_page, currentPage);
            m_UITurnPage.gameObject.SetActive(true);
        }
        #region
        catch (Exception e)
        {
            Debuger.LogError(e.ToString());
        }
        #endregion

        m_ScrollRect.verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// Clearing first keeps repeated calls from adding duplicate handlers.
    /// </summary>
    private void InitSelectedButton()
    {
        print("注册按钮 事件");
        m_DisplayProductButton.onClick.RemoveAllListeners();
        m_DisplayProductButton.onClick.AddListener(OnClickDisplayProductButton);

        m_DisplayFavorButton.onClick.RemoveAllListeners();
        m_DisplayFavorButton.onClick.AddListener(OnClickDisplayFavorProductButton);
    }

    #region

    /// <summary>
    /// Does nothing while this component is inactive. A click on the tab already shown toggles the
    /// hidden objects: if the first is active they are hidden; otherwise they are shown and page 0
    /// reloads. Coming from favourites, it clears the flag, recolours both labels and calls
    /// refreshUI.
    /// </summary>
    public void OnClickDisplayProductButton()
    {
        Debuger.Log("OnClickDisplayProductButton");
        if (!this.isActiveAndEnabled)
        {
            return;
        }
        if (!m_DisplayFavorList)
        {
            if (m_HideGameObjectList.Count != 0 && m_HideGameObjectList[0].activeSelf)
            {
                SetHideGameObjectListVisible(false);
                return;
            }
            else
            {
                SetHideGameObjectListVisible(true);
                loadData(0);
                return;
            }
        }
        SetHideGameObjectListVisible(true);
        m_DisplayFavorList = false;
        m_DisplayProductButton.GetComponentInChildren<UnityEngine.UI.Text>().color = foceColor;
        m_DisplayFavorButton.GetComponent<UnityEngine.UI.Text>().color = backColor;
        refreshUI();
    }

    /// <summary>
    /// Mirrors the product tab. Switching in also resets the category to "0" and the search name,
    /// requests page 0 and clears every category highlight. Note that loadData(0) is called before
    /// m_DisplayFavorList becomes true.
    /// </summary>
    private void OnClickDisplayFavorProductButton()
    {
        Debuger.Log("OnClickDisplayFavorProductButton");
        if (m_DisplayFavorList)
        {
            if (m_HideGameObjectList.Count != 0 && m_HideGameObjectList[0].activeSelf)
            {
                SetHideGameObjectListVisible(false);
                return;
            }
            else
            {
                SetHideGameObjectListVisible(true);
                loadData(0);
                return;
            }

            
        }
        print("开始加载  搜藏产品");
        instance.setSearchStyle("0");
        instance.SetSearchName(string.Empty);
        instance.loadData(0);

        CategoryView_layer1_Button.setAllHighlight(false);
        SetHideGameObjectListVisible(true);
        m_DisplayFavorList = true;
        m_DisplayProductButton.GetComponentInChildren<UnityEngine.UI.Text>().color = backColor;
        m_DisplayFavorButton.GetComponent<UnityEngine.UI.Text>().color = foceColor;
        print("完成加载  搜藏产品");
        refreshUI();
    }

    #endregion

    /// <summary>
    /// Gives every listed object the same active state.
    /// </summary>
    private void SetHideGameObjectListVisible(bool _is_visible)
    {
        for (int i = m_HideGameObjectList.Count, j = 0; j < i; j++)
        {
            m_HideGameObjectList[j].SetActive(_is_visible);
        }
    }

    /// <summary>
    /// Flips the visibility of the action extension panel.
    /// </summary>
    private void OnClickExtentionPanel()
    {
        m_ActionExtentPanel.SetActive(!m_ActionExtentPanel.activeSelf);
    }
}
