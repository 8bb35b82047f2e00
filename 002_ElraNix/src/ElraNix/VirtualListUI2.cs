/*
 * Base for paged list screens: a fixed set of slot views in uis shows one page of server results,
 * and a page bar shows the page numbers. loadData cancels any running coroutine, records the page
 * and starts loadDataThread. That coroutine posts the paging and search fields to the URL a
 * subclass supplies and hands the parsed T to setUIData, which fills slots, hides unused ones and
 * sets up the page bar from the total count. The selection methods keep selectedGameObjects in
 * step with the Select, Select All, Delete and Cancel buttons, and deletion removes the items on
 * the server before the current page reloads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using LitJson;
using BestHTTP;
using UnityEngine.UI;
using ElraNix.UI;

namespace ElraNix
{
    /// <summary>
    /// T is the response type that loadDataThread parses a 1001 reply into; setUIData acts only
    /// when it is a HouseListData or a FavorProductListData.
    /// </summary>
    public class VirtualListUI2<T> : UIInterface where T : ElraNix.DataNotConfuser.UIData
    {
        /// <summary>
        /// 具体的界面的管理，每次传入list数据，生成对应的数量的部分.
        /// </summary>
        [SerializeField]
        protected List<UIInterface> uis;

        /// <summary>
        /// 用于显示页数
        /// </summary>
        [SerializeField]
        protected UITurnPage2 m_UITurnPage = null;

        /// <summary>
        /// A value of -1 fills slots with setUIData; any other value is passed to SetUIDataWithType
        /// along with each item.
        /// </summary>
        [SerializeField]
        public int m_Type = -1;

        /// <summary>
        /// Optional. When set, a filled page with a non-zero total scrolls back to the top.
        /// </summary>
        [SerializeField]
        protected ScrollRect m_ScrollRect;

        /// <summary>
        /// 每页的数量
        /// </summary>
        [SerializeField]
        protected int page_num = 20;
        /// <summary>
        /// 用于判断是否需要刷新界面
        /// </summary>
        protected DataNotConfuser.LoadingState loadingState;
        /// <summary>
        /// 储存当前页
        /// </summary>
        protected int currentPage = 0;
        /// <summary>
        /// 搜索内容
        /// </summary>
        [SerializeField]
        protected string search_name;
        /// <summary>
        /// Sent as search_style with every load. SetSearchName and setSearchStyle only store
        /// values, which take effect on the next loadData.
        /// </summary>
        [SerializeField]
        protected string search_style_id;


        /// <summary>
        /// 这个表示当前整个列表的数据
        /// </summary>
        [SerializeField]
        public T listData;

        /// <summary>
        /// 保证子类覆盖，要不然，具体的是看不到的。
        /// </summary>
        [SerializeField]
        protected List<GameObject> selectedGameObjects;
        /// <summary>
        /// 选择按钮
        /// </summary>
        public Button selectedButton;
        /// <summary>
        /// 全选按钮
        /// </summary>
        public Button selectAllButton;
        /// <summary>
        /// 删除按钮
        /// </summary>
        public Button deleteButton;
        /// <summary>
        /// 取消按钮
        /// </summary>
        public Button cancelButton;

        /// <summary>
        /// 具体的内容显示信息,里面含有UIInterface
        /// </summary>
        public GameObject gameObjectsGrid;

        //添加OnEnable函数，当每次显示的时候都需要更新页面
        public VirtualSearchManager m_VirtualSearchManager = null;

        public void Awake()
        {
            // The page size requested from the server becomes the number of slot views, replacing
            // the serialized 20, so a full page exactly fills the slots.
            page_num = uis.Count;
        }

        public virtual void OnEnable()
        {
            // Registers this list with the search manager and clears its search state each time
            // the screen is shown.
            if (m_VirtualSearchManager != null)
            {
                m_VirtualSearchManager.SetUIInterface(this);
                m_VirtualSearchManager.Reset();
            }

            // The two favourite lists never reload on enable. Other lists reload when the last
            // load was still Loading (cut off by a deactivation) or failed, and the listed
            // personal lists also reload after a finished load. A list that was never loaded
            // (None) is not loaded here.
            if (this is MyFavorDesignListUI2 || this is MyFavorHouseListUI2)
            {

            }
            else if (loadingState == DataNotConfuser.LoadingState.Loading || loadingState == DataNotConfuser.LoadingState.LoadWithError)
            {
                refreshUI();
            }
            else if (loadingState != DataNotConfuser.LoadingState.None)
            {
                //如果是搜索我的款式，那么一直刷新 ，防止刚安装的款式看不到～
                if (this is MyWorkListUI2 || this is MyDesignListUI2 || this is MyShopHouseListUI2 || this is UserUploadHouseList)
                {
                    refreshUI();
                }
            }

            // Links the page bar to this list on every enable.
            if (m_UITurnPage != null)
            {
                m_UITurnPage.SetVirtualListUI(this);
            }
        }

        public override void refreshUI()
        {
            Debuger.LogError("RefreshUI");
            // Reloads the page last requested, not page 0.
            loadData(currentPage);
        }
        //设置每一页的数据
        public override void setUIData(ElraNix.DataNotConfuser.UIData _data)
        {
            // A null page (nothing found, or a failed parse) hides every slot. The page bar is
            // hidden only on page 0, so an empty later page keeps it visible.
            if (_data == null)
            {
                //下面全部隐藏
                int count = uis.Count;
                for (int i = 0; i < count; i++)
                {
                    uis[i].gameObject.SetActive(false);
                }
                Debuger.Log("currentPage: " + currentPage);
                //第一页的时候都是隐藏的
                if (currentPage == 0)
                {
                    m_UITurnPage.gameObject.SetActive(false);
                }
                return;
            }

            // Any other data type is ignored and leaves the slots as they were.
            if (_data is DataNotConfuser.HouseListData)
            {
                setHouseListData(_data as DataNotConfuser.HouseListData);
            }
            else if (_data is DataNotConfuser.FavorProductListData)
            {
                setFavorProductListData(_data as DataNotConfuser.FavorProductListData);
            }
        }
        private void setFavorProductListData(DataNotConfuser.FavorProductListData _data)
        {
            Debuger.Log("FavorProductListData!");
            int count = _data.data.list.Count;
            //保证越界
            if (count > uis.Count)
            {
                count = uis.Count;
            }
            for (int i = 0; i < count; i++)
            {
                if (m_Type == -1)
                {
                    uis[i].setUIData(_data.data.list[i]);
                }
                else
                {
                    uis[i].SetUIDataWithType(_data.data.list[i], m_Type);
                }
            }
            //剩余UI隐藏
            if (count < uis.Count)
            {
                int _uisize = uis.Count;
                for (int i = count; i < _uisize; i++)
                {
                    uis[i].gameObject.SetActive(false);
                }
            }
            //根据结果确定页数，以便生成对应的按钮列表
            try
            {
                int _total_num = 0;
                // A missing total_num is treated as 0. A total of 0 returns before the page bar is
                // set up and before the scroll reset below.
                if (_data.data.total_num != null)
                {
                    _total_num = int.Parse(_data.data.total_num);
                }
                else
                {
                    Debuger.LogError("数量有问题，无法查看到~");
                }
                if (_total_num == 0)
                {
                    return;
                }
                // Ceiling division: 45 items at 20 per page gives 2 with a remainder of 5, so 3
                // pages.
                int _total_page = _total_num / page_num;
                if (_total_num % page_num != 0)
                {
                    //说明还有剩余的数量，那么就得多加一页
                    _total_page++;
                }
                Debuger.Log("_total_page :" + _total_page);
                m_UITurnPage.gameObject.SetActive(true);
                // Init receives the page count and the page stored by loadData.
                m_UITurnPage.Init(_total_page, currentPage);
                print("*******初始化   页面跳转");
            }
            catch (Exception e)
            {
                // A non-numeric total is logged and skips the page bar, but the scroll reset below
                // still runs.
                Debuger.LogError(e.ToString());
            }
            if (m_ScrollRect != null)
            {
                // A value of 1 is the top of a vertical ScrollRect.
                m_ScrollRect.verticalNormalizedPosition = 1.0f;
            }
        }
        /// <summary>
        /// Same steps as setFavorProductListData, but the total comes from count when present and
        /// falls back to total_num.
        /// </summary>
        public virtual void setHouseListData(DataNotConfuser.HouseListData _data)
        {
            int count = _data.data.list.Count;
            //保证越界
            if (count > uis.Count)
            {
                count = uis.Count;
            }
            for (int i = 0; i < count; i++)
            {
                if (m_Type == -1)
                {
                    uis[i].setUIData(_data.data.list[i]);
                }
                else
                {
                    uis[i].SetUIDataWithType(_data.data.list[i], m_Type);
                }
            }
            //剩余UI隐藏
            if (count < uis.Count)
            {
                int _uisize = uis.Count;
                for (int i = count; i < _uisize; i++)
                {
                    uis[i].gameObject.SetActive(false);
                }
            }
            //根据结果确定页数，以便生成对应的按钮列表
            try
            {
                int _total_num = 0;
                if (_data.data.count != null)
                {
                    _total_num = int.Parse(_data.data.count);
                }
                else if (_data.data.total_num != null)
                {
                    _total_num = int.Parse(_data.data.total_num);
                }
                else
                {
                    Debuger.LogError("数量有问题，无法查看到~");
                }
                if (_total_num == 0)
                {
                    return;
                }
                int _total_page = _total_num / page_num;
                if (_total_num % page_num != 0)
                {
                    //说明还有剩余的数量，那么就得多加一页
                    _total_page++;
                }
                m_UITurnPage.gameObject.SetActive(true);
                m_UITurnPage.Init(_total_page, currentPage);
                Debuger.Log("*******初始化   页面跳转");
            }
            catch (Exception e)
            {
                Debuger.LogError(e.ToString());
            }
            if (m_ScrollRect != null)
            {
                m_ScrollRect.verticalNormalizedPosition = 1.0f;
            }
        }
        public override void loadData(int _page = 0)
        {
            Debuger.Log("Run inside VirtualListUI2!!!");
            // Stops the previous load so an older response cannot overwrite the newly requested
            // page; this also ends any other coroutine on this component.
            StopAllCoroutines();
            // Stored before the request starts, because setUIData and the page bar read
            // currentPage.
            currentPage = _page;
            loadingState = DataNotConfuser.LoadingState.Loading;
            // Selection marks are hidden whenever a page loads.
            unDisplaySelectedMarks();
            StartCoroutine(loadDataThread(_page));
        }


        /// <summary>
        /// 根据不同的界面需要 返回不同的请求URL.
        /// </summary>
        /// <returns></returns>
        public virtual string getLoadUrl()
        {
            // loadDataThread builds a Uri from this value, and a Uri cannot be built from null, so
            // every concrete list must override this method.
            Debuger.LogError("Not Implemented !!!");
            return null;
        }
        /// <summary>
        /// 根据不同的界面需要 添加不同数量的POST请求.
        /// </summary>
        /// <returns></returns>
        public virtual void AddPostData(BestHTTP.HTTPRequest _request)
        {
            Debuger.LogError("Not Implemented !!!");
            return;
        }

        public virtual IEnumerator loadDataThread(int _page)
        {

            // Every load re-sends the stored search text and style, so a search stays applied
            // across page changes.
            var request = new BestHTTP.HTTPRequest(new Uri(getLoadUrl()), BestHTTP.HTTPMethods.Post);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("page_num", page_num.ToString());
            request.AddField("page", _page.ToString());
            request.AddField("search_name", search_name);
            request.AddField("search_style", search_style_id);

            request.AddField("token", LoginUI.userData.data.token);

            request.Send();
            // A request with no response (a network failure) gives a null result.
            yield return StartCoroutine(request);

            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("URL:" + getLoadUrl() + "resutl =》" + result);

            Debuger.Log("Request url: " + getLoadUrl());


            if (result != null)
            {
                try
                {
                    // The body is read once as PreUIData to check the code, and a second time as T
                    // only when the code is 1001.
                    DataNotConfuser.PreUIData predata = LitJson.JsonMapper.ToObject<DataNotConfuser.PreUIData>(result);
                    if (predata.code.Equals("1000"))
                    {
                        Debuger.LogError("VirtualListUI,提交的数据错误！");
                    }
                    else if (predata.code.Equals("1001"))
                    {
                        //这个才是我们需要的数据  进行初步解析一下得到需要的数据
                        listData = LitJson.JsonMapper.ToObject<T>(result);
                        setUIData(listData);
                    }
                    else if (predata.code.Equals("1002"))
                    {//没有查询到
                        // Code 1002 reports that nothing was found and clears the slots through
                        // setUIData(null).
                        setUIData(null);
                    }
                    else if (predata.code.Equals("1003"))
                    {
                        // Codes 1003 and 1009 both send the user back to login.
                        StaticFunction.ReLogIn("Oops, 帐号在别处登录，请重新登录！");
                    }
                    else if (predata.code.Equals("1009"))
                    {//无效访问
                        StaticFunction.ReLogIn("Oops, 帐号在别处登录，请重新登录！");
                    }

                    // Reached for every code, including errors and re-login, so only a parse
                    // exception or a request with no response leaves LoadWithError for OnEnable to retry.
                    loadingState = DataNotConfuser.LoadingState.Loaded;
                }
                catch (Exception e)
                {
                    // A body that cannot be parsed clears the slots, shows a one-second snackbar
                    // and marks the load as failed.
                    setUIData(null);
                    MaterialUI.SnackbarManager.Show("系统返回信息错误！！", 1.0f, new Color(0, 0, 0, 1.0f), new Color(255, 255, 255, 255), 18, string.Empty, () =>
                    {
                        Debuger.Log("Action clicked");
                    });
                    Debuger.Log(e.ToString());
                    loadingState = DataNotConfuser.LoadingState.LoadWithError;
                }
            }
            else
            {
                loadingState = DataNotConfuser.LoadingState.LoadWithError;
            }
            yield return null;
        }

        /// <summary>
        /// 应该考虑到这么几种情况：1设计管理界面；2常用款式界面；3购物车管理界面
        /// 这里需要找到实际的具体的类型的
        /// </summary>
        public void displaySelectedMarks(bool _isdisplay)
        {
            // Shows or hides the selection mark on slots of the four known brief view types; any
            // other slot type is skipped without a message.
            int _size = uis.Count;
            for (int i = 0; i < _size; i++)
            {
                if (uis[i] is BriefMyDesignInfoView)
                {
                    (uis[i] as BriefMyDesignInfoView).displaySelectedMark(_isdisplay);
                }
                else if (uis[i] is BriefFavorHouseInfoView)
                {
                    (uis[i] as BriefFavorHouseInfoView).displaySelectedMark(_isdisplay);
                }
                else if (uis[i] is BriefFavorProductInfoView)
                {
                    (uis[i] as BriefFavorProductInfoView).displaySelectedMark(_isdisplay);
                }
                else if (uis[i] is BriefFavorDesignInfoView)
                {
                    (uis[i] as BriefFavorDesignInfoView).displaySelectedMark(_isdisplay);
                }
            }
        }
        private void unSelectedMarks()
        {
            int _size = uis.Count;
            for (int i = 0; i < _size; i++)
            {
                // Clears the selected state on each slot; unlike displaySelectedMarks, an unknown
                // slot type logs an error.
                if (uis[i] is BriefMyDesignInfoView)
                {
                    (uis[i] as BriefMyDesignInfoView).setSelectedState(false);
                }
                else if (uis[i] is BriefFavorHouseInfoView)
                {
                    (uis[i] as BriefFavorHouseInfoView).setSelectedState(false);
                }
                else if (uis[i] is BriefFavorProductInfoView)
                {
                    (uis[i] as BriefFavorProductInfoView).setSelectedState(false);
                }
                else if (uis[i] is BriefFavorDesignInfoView)
                {
                    (uis[i] as BriefFavorDesignInfoView).setSelectedState(false);
                }
                else
                {
                    Debuger.LogError("管理的类型错误！");
                }
            }
        }
        /// <summary>
        /// These parameterless wrappers let the methods serve as Button.onClick listeners, which
        /// take no arguments.
        /// </summary>
        private void displaySelectedMarks()
        {
            displaySelectedMarks(true);
        }
        private void unDisplaySelectedMarks()
        {
            displaySelectedMarks(false);
        }
        public void addButtonListen()
        {
            // Each call adds the listeners again, so calling it twice makes every button run its
            // handler twice. Cancel runs two handlers in order: first it clears selections, then
            // it hides the marks.
            selectedButton.onClick.AddListener(displaySelectedMarks);
            cancelButton.onClick.AddListener(unSelectedMarks);
            cancelButton.onClick.AddListener(unDisplaySelectedMarks);
            deleteButton.onClick.AddListener(removeSelectedGameObjectFromList);
            selectAllButton.onClick.AddListener(selectedAllGameObjects);
        }

        public void addToSelectedGameObjects(GameObject _obj)
        {
            // The list is created on first use, and an object already in it is not added twice.
            if (selectedGameObjects == null)
            {
                selectedGameObjects = new List<GameObject>();
            }
            if (!selectedGameObjects.Contains(_obj))
            {
                selectedGameObjects.Add(_obj);
            }
        }

        public void removeFromSelectedGameObjects(GameObject _obj)
        {
            // Does nothing when the list was never created or the object is not in it.
            if (selectedGameObjects == null)
            {
                return;
            }
            if (selectedGameObjects.Contains(_obj))
            {
                selectedGameObjects.Remove(_obj);
            }
        }
        /// <summary>
        /// 虚拟列表要删除添加另外的东西
        /// </summary>
        public virtual void removeSelectedGameObjectFromList()
        {
            if (selectedGameObjects == null)
            {
                return;
            }
            if (selectedGameObjects.Count == 0)
            {
                return;
            }
            int size = selectedGameObjects.Count;
            List<string> _ids = new List<string>();
            // Walks backwards so that RemoveAt(i) only shifts entries already handled.
            for (int i = size - 1; i >= 0; i--)
            {
                //先关闭显示，然后重新添加
                selectedGameObjects[i].SetActive(false);

                // The detour through this object makes the grid take the item as a newly added
                // child, so it becomes the grid's last child. The layout then shows it after the
                // remaining items, which matches its new place at the end of uis.
                selectedGameObjects[i].transform.parent = this.gameObject.transform;
                selectedGameObjects[i].transform.parent = gameObjectsGrid.transform;
                selectedGameObjects[i].SetActive(true);

                UIInterface _item = selectedGameObjects[i].GetComponent<UIInterface>();
                // Takes the house_id from each item's BriefMyDesignInfoView, so every selected
                // object must carry that component.
                _ids.Add((_item as BriefMyDesignInfoView).basedata.house_id);
                
                // Moving the item rather than removing it keeps uis.Count equal to page_num.
                uis.Remove(_item);
                //直接将他们塞回列表的尾巴
                uis.Add(_item);
                //从这里删除
                selectedGameObjects.RemoveAt(i);

            }
            //从APIConnection中删除
            StartCoroutine(RemoveAndRefresh(_ids));

        }

        public virtual IEnumerator RemoveAndRefresh(List<string> _list)
        {
            Debuger.LogError("Virtual List UI :RemoveAndRefresh");
            //需要将整个列表转化称为 1,2,3,4,5这种形式
            int size = _list.Count;
            // Joins the ids with commas, so ["7", "9", "12"] becomes "7,9,12". Reading _list[0]
            // needs at least one id, and removeSelectedGameObjectFromList only calls this after
            // collecting one.
            string _ids = _list[0];
            for (int i = 1; i < size; i++)
            {
                _ids += "," + _list[i];
            }
            // The page reloads only after the removal coroutine finishes. loadData's
            // StopAllCoroutines then also ends this coroutine, which has only its final yield
            // left.
            yield return StartCoroutine(APIConnection.instance.RemovePersonVirtual(_ids));

            loadData(currentPage);

            yield return null;
        }
        /// <summary>
        /// 得到真正的未被删除的的GameObject数量
        /// </summary>
        protected int GetActiveGameObjectNum()
        {
            int _activeNum = 0;
            int _size = uis.Count;
            for (int i = 0; i < _size; i++)
            {
                // activeSelf checks only the slot's own flag, so slots hidden by setUIData are not
                // counted.
                if (uis[i].gameObject.activeSelf)
                {
                    _activeNum++;
                }
            }
            return _activeNum;
        }

        /// <summary>
        /// 怎么能说是全部选中呢，都查找多久了，还要继续查找出来
        /// </summary>
        public virtual void selectedAllGameObjects()
        {
            int _size = uis.Count;
            if (selectedGameObjects == null)
            {
                selectedGameObjects = new List<GameObject>();
            }
            // Acts as a toggle: with 5 active slots and 5 selected, all are cleared; with 5 active
            // and 3 selected, every active slot is selected. Every slot must carry
            // BriefMyDesignInfoView.
            if (GetActiveGameObjectNum() == selectedGameObjects.Count)
            {
                for (int i = 0; i < _size; i++)
                {
                    (uis[i].gameObject.GetComponent<BriefMyDesignInfoView>()).setSelectedState(false);
                }
            }
            else
            {
                for (int i = 0; i < _size; i++)
                {
                    if (uis[i].gameObject.activeSelf)
                    {
                        (uis[i].gameObject.GetComponent<BriefMyDesignInfoView>()).setSelectedState(true);
                    }
                }
            }
        }

        public virtual void unSelectedAllGameObjects()
        {
            int _size = uis.Count;
            if (selectedGameObjects == null)
            {
                selectedGameObjects = new List<GameObject>();
            }
            // Clears every slot, hidden ones included.
            for (int i = 0; i < _size; i++)
            {
                (uis[i].gameObject.GetComponent<BriefMyDesignInfoView>()).setSelectedState(false);
            }
        }

        public override void resetUI()
        {
            // Clears the search terms only; nothing is reloaded here.
            ResetSearchContent();
        }

        public virtual void ResetSearchContent()
        {
            search_name = string.Empty;
            if (m_VirtualSearchManager != null)
            {
                m_VirtualSearchManager.Reset();
            }
            search_style_id = string.Empty;
        }

        /// <summary>
        /// 储存搜索的名称
        /// </summary>
        public virtual void SetSearchName(string _name)
        {
            search_name = _name;
        }
        /// <summary>
        /// 储存搜索的户型
        /// </summary>
        public virtual void setSearchStyle(string _style)
        {
            search_style_id = _style;
        }
    }
}
