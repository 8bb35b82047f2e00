/*
 * Shows one page of the user's type 1 favourites in a fixed pool of BriefFavorHouseInfoView items,
 * with marking, select-all and delete. loadData records the page and runs loadDataThread, which
 * posts the query and hands a successful HouseListData to setUIData to fill the views and the page
 * turner. Buttons wired in Start show or hide the selection marks, toggle select-all and delete.
 * Deleting recycles the picked views to the back of uis and the grid, tells the server to drop
 * their house ids, then reloads the page that was showing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using ElraNix.DataNotConfuser;
using ElraNix.UI;

namespace ElraNix
{
    public class FavorHouseListUI : UIInterface
    {
        /// <summary>
        /// Assigned in Awake, so it points at the last instance to wake.
        /// </summary>
        public static FavorHouseListUI instance;

        /// <summary>
        /// View pool for every page; row i goes to uis[i], and deleted views are moved to its end.
        /// </summary>
        [SerializeField]
        List<UIInterface> uis;
        //------------已选择的gameobject，用于右下方的实现选中的关键字------------
        [SerializeField]
        List<GameObject> selectedGameObjects;

        #region 所有按钮
        //显示出已选择奖品的checkbox
        public Button selectedButton;
        //删除选中的objects
        public Button selectAllButton;

        public Button deleteButton;

        //取消全选
        public Button cancelButton;
        #endregion

        /// <summary>
        /// Grid holding the views; recycled views are re-added as its last child.
        /// </summary>
        public GameObject gameObjectsGrid;
        [SerializeField]
        UITurnPage m_UITurnPage;

        [SerializeField]
        private ScrollRect m_ScrollRect;

        LoadingState loadingState;

        /// <summary>
        /// Page last passed to loadData, reused by the page turner and by the reload after a
        /// delete.
        /// </summary>
        int currentPage;
        #region 参数
        /// <summary>
        /// Both the page size sent to the server and the divisor for the page count; zero makes the
        /// paging step throw, and the catch only logs it.
        /// </summary>
        [SerializeField]
        private int page_num = 20;//每页页数

        [SerializeField]
        string search_name;//搜索的名字

        [SerializeField]
        string search_style;//搜索名字 和 搜索风格

        [SerializeField]
        HouseListData houseListData;
        #endregion

        public void Awake()
        {
            instance = this;
        }

        public void Start()
        {
            addButtonListen();
        }

        public override void setUIData(UIData _data)
        {
            // Null stands for an empty result: all views and the page turner are hidden, the
            // scroll position is not reset.
            if (_data == null)
            {
                for (int i = 0, n = uis.Count; i < n; i++)
                {
                    uis[i].gameObject.SetActive(false);
                }
                m_UITurnPage.gameObject.SetActive(false);
                return;
            }
            // Only HouseListData is handled; any other type, MyDesignListData included, leaves the
            // views as they are.
            if (_data is HouseListData)
            {
                setHouseListData(_data as HouseListData);
            }
        }

        /// <summary>
        /// Fills views from a MyDesignListData; unlike setHouseListData it does not switch the
        /// filled views on and sets no paging.
        /// </summary>
        private void setMyDesignListData(MyDesignListData _data)
        {
            Debuger.Log("setMyDesignListData!");
            int cutNum = _data.data.Count;

            //数据量大于UI的量，则截至UI的数量
            if (cutNum > uis.Count)
            {
                cutNum = uis.Count;
            }

            for (int i = 0; i < cutNum; i++)
            {
                uis[i].setUIData(_data.data[i]);
            }

            //UI数量大于数据量，则隐藏一部分的UI
            if (cutNum < uis.Count)
            {
                for (int i = uis.Count, j = cutNum; j < i; j++)
                {
                    uis[j].gameObject.SetActive(false);
                }
            }
        }
        // 版本2的加载
        private void setHouseListData(HouseListData _data)
        {
            // data.list holds this page's rows; data.count holds the overall total as a string.
            int cutNum = _data.data.list.Count;

            //数据量大于UI的量，则截至UI的数量
            if (cutNum > uis.Count)
            {
                cutNum = uis.Count;
            }

            // Example: 12 rows and 20 views fill and show views 0 to 11, and the loop below hides
            // views 12 to 19.
            for (int i = 0; i < cutNum; i++)
            {
                uis[i].gameObject.SetActive(true);
                uis[i].setUIData(_data.data.list[i]);
            }

            //UI数量大于数据量，则隐藏一部分的UI
            if (cutNum < uis.Count)
            {
                for (int i = uis.Count, j = cutNum; j < i; j++)
                {
                    uis[j].gameObject.SetActive(false);
                }
            }

            //设置一共有多少页。
            try
            {
                // A count that does not parse is logged by the catch; paging is skipped but the
                // scroll reset still happens.
                int count = int.Parse(_data.data.count);
                // A total of zero returns before the scroll reset and leaves the page turner
                // untouched.
                if (count == 0)
                {
                    return;
                }
                // Ceiling division: 61 items at 20 per page give 3 with remainder 1, so 4 pages.
                int totalPage = count / page_num;
                if (count % page_num != 0)
                {
                    totalPage++;
                }
                Debuger.Log("_total_page :" + totalPage);
                m_UITurnPage.gameObject.SetActive(true);
                // currentPage marks which of the pages the turner shows as current.
                m_UITurnPage.Init(totalPage, currentPage);
            }
            catch (System.Exception e)
            {
                Debuger.LogError(e.ToString());
            }

            // Sets a vertical ScrollRect to its top so the new page starts at the first item.
            m_ScrollRect.verticalNormalizedPosition = 1;
        }

        /// <summary>
        /// Views that are not a BriefFavorHouseInfoView are skipped.
        /// </summary>
        public void displaySelectedMarks(bool _isdisplay)
        {
            for (int i = 0, n = uis.Count; i < n; i++)
            {
                if (uis[i] is BriefFavorHouseInfoView)
                {
                    (uis[i] as BriefFavorHouseInfoView).displaySelectedMark(_isdisplay);
                }
            }
        }

        /// <summary>
        /// Clears the selected state of each BriefFavorHouseInfoView; the marks stay visible.
        /// </summary>
        private void unSelectedMarks()
        {
            for (int i = 0, n = uis.Count; i < n; i++)
            {
                if (uis[i] is BriefFavorHouseInfoView)
                {
                    (uis[i] as BriefFavorHouseInfoView).setSelectedState(false);
                }
            }
        }

        private void displaySelectedMarks()
        {
            displaySelectedMarks(true);
        }

        private void unDisplaySelectedMarks()
        {
            displaySelectedMarks(false);
        }

        /// <summary>
        /// Adds listeners on every call, so it should run only once. The cancel button's two
        /// listeners fire in the order added: hide marks, then clear selection.
        /// </summary>
        public void addButtonListen()
        {
            //显示选择框
            selectedButton.onClick.AddListener(displaySelectedMarks);
            //取消显示选择框
            cancelButton.onClick.AddListener(unDisplaySelectedMarks);
            //取消选中选择框
            cancelButton.onClick.AddListener(unSelectedMarks);


            deleteButton.onClick.AddListener(removeSelectedGameObjectFromList);
            selectAllButton.onClick.AddListener(selectedAllGameObjects);
        }

        //========================移除UI，selected的list========================

        /// <summary>
        /// 给selectedList添加已选中对象
        /// </summary>
        /// <param name="_obj"></param>
        public void addToSelectedGameObjects(GameObject _obj)
        {
            if (selectedGameObjects == null)
            {
                selectedGameObjects = new List<GameObject>();
            }

            // An object is added at most once, so Count is the number of distinct picks used by
            // the select-all toggle.
            if (!selectedGameObjects.Contains(_obj))
            {
                selectedGameObjects.Add(_obj);
            }
        }

        /// <summary>
        /// 从selectedList中移除对象
        /// </summary>
        /// <param name="_obj"></param>
        public void removeFromSelectedGameObjects(GameObject _obj)
        {
            // Removing when the list was never created, or an object not in it, does nothing.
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
        /// 从列表中移除所有已经selected的obj
        /// </summary>
        public void removeSelectedGameObjectFromList()
        {
            // With no selection nothing is sent and no reload happens.
            if (selectedGameObjects == null)
            {
                return;
            }

            if (selectedGameObjects.Count == 0)
            {
                return;
            }

            int num = selectedGameObjects.Count;

            List<string> removeIDs = new List<string>();

            // The loop runs backwards because RemoveAt(i) shortens the list. Re-parenting through
            // this.gameObject places each item last in the grid, and uis follows that order.
            for (int i = num - 1; i >= 0; i--)
            {
                selectedGameObjects[i].SetActive(false);
                selectedGameObjects[i].transform.parent = this.gameObject.transform;
                selectedGameObjects[i].transform.parent = gameObjectsGrid.transform;
                selectedGameObjects[i].SetActive(true);

                UIInterface _uinterface = selectedGameObjects[i].GetComponent<UIInterface>();
                // The house id is read now because the reload will overwrite the view's data.
                removeIDs.Add((_uinterface as BriefFavorHouseInfoView).basedata.house_id);
                uis.Remove(_uinterface);
                // Moves the view to the end of uis to match its new last place in the grid.
                // Example: uis A,B,C with A and C selected becomes A,B,C after C, then B,C,A after
                // A.
                uis.Add(_uinterface);
                selectedGameObjects.RemoveAt(i);
            }
            // Until this coroutine's reload finishes, the moved views still show their old data.
            StartCoroutine(RemoveAndRefresh(removeIDs));
        }

        /// <summary>
        /// Removes the ids from type 1 favourites on the server, then reloads the page shown.
        /// </summary>
        IEnumerator RemoveAndRefresh(List<string> _list)
        {
            yield return StartCoroutine(
                         APIConnection.instance.changeFavorStateThreads(1, _list, false));
            // Reloading currentPage refills or hides the recycled views from the fresh result.
            loadData(currentPage);
            yield return null;
        }

        #region 全选和取消全选

        private void selectedAllGameObjects()
        {
            // num covers every view, hidden ones too; the branch below decides which are touched.
            int num = uis.Count;

            if (selectedGameObjects == null)
            {
                selectedGameObjects = new List<GameObject>();
            }

            // This is a toggle. When the number selected equals the number of shown views, all are
            // cleared. Otherwise every shown view is selected.
            if (uis.FindAll(ui => ui.gameObject.activeSelf).Count == selectedGameObjects.Count)
            {
                // Deselect branch: every view, visible or hidden, is set to unselected.
                for (int i = 0; i < num; i++)
                {
                    uis[i].gameObject.GetComponent<BriefFavorHouseInfoView>().setSelectedState(false);
                }
            }
            else
            {
                for (int i = 0; i < num; i++)
                {
                    // Only visible views are selected; hidden entries are left as they are.
                    if (uis[i].gameObject.activeSelf)
                        uis[i].gameObject.GetComponent<BriefFavorHouseInfoView>().setSelectedState(true);
                }
            }
        }

        /// <summary>
        /// Sets every view to unselected, visible or not, with no toggle.
        /// </summary>
        private void unSelectedAllGameObjects()
        {
            int num = uis.Count;

            if (selectedGameObjects == null)
            {
                selectedGameObjects = new List<GameObject>();
            }

            for (int i = 0; i < num; i++)
            {
                uis[i].gameObject.GetComponent<BriefFavorHouseInfoView>().setSelectedState(false);
            }
        }
        #endregion

        //等待网络请求的读取数据
        public override void loadData(int _page = 0)
        {
            // Cancels any load or delete coroutine still running here, so an older response cannot
            // replace the page asked for now.
            StopAllCoroutines();
            // Stored before the request so paging and a later reload use this page.
            currentPage = _page;

            StartCoroutine(loadDataThread(_page));
        }

        //等待网络请求的读取数据
        public IEnumerator loadDataThread(int _page)
        {
            var request = new BestHTTP.HTTPRequest(new System.Uri(UrlManager.GetFavorListUrl()), BestHTTP.HTTPMethods.Post);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("page_num", page_num.ToString());
            request.AddField("page", _page.ToString());
            request.AddField("search", search_name);
            // Type 1 matches the type passed to changeFavorStateThreads on delete.
            request.AddField("type", "1");
            request.AddField("token", LoginUI.userData.data.token);
            request.Send();

            // Waits for the request that Send started to finish.
            yield return StartCoroutine(request);


            // With no response result is null, and the views are left unchanged.
            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("resutl =》" + result);
            Debuger.Log("URL: " + UrlManager.GetFavorListUrl());
            Debuger.Log("user_id: " + LoginUI.userData.data.user_id);
            Debuger.Log("page_num: " + page_num.ToString());
            Debuger.Log("page: " + _page.ToString());

            if (result != null)
            {
                try
                {
                    // Only the status code is read first; the full HouseListData is parsed only
                    // when it is 1001.
                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    if (predata.code.Equals("1000"))//1000 为参数为空
                    {
                    }
                    else if (predata.code.Equals("1001"))//1001为成功
                    {
                        houseListData = JsonMapper.ToObject<HouseListData>(result);
                        setUIData(houseListData);
                    }
                    else if (predata.code.Equals("1002"))//1002为查询为空
                    {
                        // An empty result hides the views and page turner through setUIData's null
                        // case.
                        setUIData(null);
                    }
                    else
                    {
                        // Any code other than 1000, 1001 or 1002 sends the user back to login with
                        // this message.
                        StaticFunction.ReLogIn("Oops, 帐号在别处登录，请重新登录！");
                    }

                }
                catch (System.Exception e)
                {
                    // Parse errors and exceptions thrown while filling the views are only logged.
                    Debuger.Log(e.ToString());
                }
            }

            yield return null;
        }
    }
}
