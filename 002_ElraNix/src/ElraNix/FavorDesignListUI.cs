/*
 * Shows one page of the user's type 3 favourites in a fixed pool of views and lets the user mark,
 * select all and delete entries. loadData records the page and starts loadDataThread, which posts
 * the query and, on code 1001, hands the parsed HouseListData to setUIData. setUIData fills the
 * first views, hides the rest and sets up the page turner. The buttons wired in Start drive
 * selection. selectedGameObjects holds the picked view objects; deleting moves them to the back of
 * uis and the grid, asks the server to drop their house ids, then reloads the same page.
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
    public class FavorDesignListUI : UIInterface
    {
        /// <summary>
        /// Assigned in Awake, so it refers to the most recently awakened instance.
        /// </summary>
        public static FavorDesignListUI instance;

        /// <summary>
        /// Pool of views reused for every page: row i of a result goes to uis[i], and deletion
        /// reorders the list so recycled views sit at the end.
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
        /// Parent of the views; a deleted view is placed back under it as its last child.
        /// </summary>
        public GameObject gameObjectsGrid;
        [SerializeField]
        UITurnPage m_UITurnPage;

        [SerializeField]
        private ScrollRect m_ScrollRect;

        LoadingState loadingState;

        /// <summary>
        /// Page last requested through loadData; used to initialise the page turner and to reload
        /// after a delete.
        /// </summary>
        int currentPage;

        #region 参数
        /// <summary>
        /// Sent to the server as the page size and used as the divisor for the page count; a value
        /// of zero throws inside the paging try and is only logged.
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
            // A null value means an empty result: every view and the page turner are hidden, and
            // the scroll position is left alone.
            if (_data == null)
            {
                for (int i = 0, n = uis.Count; i < n; i++)
                {
                    uis[i].gameObject.SetActive(false);
                }
                m_UITurnPage.gameObject.SetActive(false);
                return;
            }
            if (_data is HouseListData)
            {
                setHouseListData(_data as HouseListData);
            }
            else if (_data is MyDesignListData)
            {
                setMyDesignListData(_data as MyDesignListData);
            }
        }

        private void setMyDesignListData(MyDesignListData _data)
        {
            Debuger.Log("setMyDesignListData!");
            // Example: 25 rows and 20 views fill views 0 to 19 and drop 5 rows; 8 rows fill views
            // 0 to 7 and hide views 8 to 19.
            int cutNum = _data.data.Count;

            //数据量大于UI的量，则截至UI的数量
            if (cutNum > uis.Count)
            {
                cutNum = uis.Count;
            }

            for (int i = 0; i < cutNum; i++)
            {
                uis[i].gameObject.SetActive(true);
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
            // Rows come from data.list, while data.count holds the total across all pages as a
            // string.
            int cutNum = _data.data.list.Count;

            //数据量大于UI的量，则截至UI的数量
            if (cutNum > uis.Count)
            {
                cutNum = uis.Count;
            }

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
                // A count that fails to parse lands in the catch, which logs it and skips paging;
                // the scroll reset below still runs.
                int count = int.Parse(_data.data.count);
                // A zero total returns before the scroll reset and leaves the page turner as it
                // was.
                if (count == 0)
                {
                    return;
                }
                // Rounds up: 45 items at 20 per page give 45 / 20 = 2 with remainder 5, so 3
                // pages; 40 items give exactly 2.
                int totalPage = count / page_num;
                if (count % page_num != 0)
                {
                    totalPage++;
                }
                Debuger.Log("_total_page :" + totalPage);
                m_UITurnPage.gameObject.SetActive(true);
                m_UITurnPage.Init(totalPage, currentPage);
            }
            catch (System.Exception e)
            {
                Debuger.LogError(e.ToString());
            }

            // 1 is the top of a vertical ScrollRect, so each newly shown page starts at its first
            // item.
            m_ScrollRect.verticalNormalizedPosition = 1;
        }

        /// <summary>
        /// Only views that are a BriefFavorDesignInfoView are touched; other view types in uis are
        /// skipped.
        /// </summary>
        public void displaySelectedMarks(bool _isdisplay)
        {
            for (int i = 0, n = uis.Count; i < n; i++)
            {
                if (uis[i] is BriefFavorDesignInfoView)
                {
                    (uis[i] as BriefFavorDesignInfoView).displaySelectedMark(_isdisplay);
                }
            }
        }

        /// <summary>
        /// Clears the selected state of each BriefFavorDesignInfoView but leaves its mark visible.
        /// </summary>
        private void unSelectedMarks()
        {
            for (int i = 0, n = uis.Count; i < n; i++)
            {
                if (uis[i] is BriefFavorDesignInfoView)
                {
                    (uis[i] as BriefFavorDesignInfoView).setSelectedState(false);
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
        /// Every call adds another set of listeners, so it must run once. The cancel button gets
        /// two listeners, invoked in the order added: hide the marks, then clear the selection.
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

            // Duplicates are skipped, so Count equals the number of distinct picks, which the
            // select-all toggle compares against.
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
            // Removing from a list that was never created, or removing an object not in it, does
            // nothing.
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
            // With nothing selected, no request is sent and the page is not reloaded.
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

            // Walks backward so RemoveAt(i) does not shift entries still to visit; afterwards
            // selectedGameObjects is empty.
            for (int i = num - 1; i >= 0; i--)
            {
                selectedGameObjects[i].SetActive(false);
                // Parenting to this object and then back to the grid makes the view the grid's
                // last child, even though it was already under the grid.
                selectedGameObjects[i].transform.parent = this.gameObject.transform;
                selectedGameObjects[i].transform.parent = gameObjectsGrid.transform;
                selectedGameObjects[i].SetActive(true);

                UIInterface _uinterface = selectedGameObjects[i].GetComponent<UIInterface>();

                removeIDs.Add((_uinterface as BriefFavorDesignInfoView).basedata.house_id);
                // Remove then Add moves the view to the end of uis, matching its new place in the
                // grid. Example: uis A,B,C,D with B and D selected stays A,B,C,D after D, then
                // becomes A,C,D,B after B.
                uis.Remove(_uinterface);
                uis.Add(_uinterface);
                selectedGameObjects.RemoveAt(i);
            }
            // The moved views keep showing their old data until the reload started by this
            // coroutine fills them again.
            StartCoroutine(RemoveAndRefresh(removeIDs));
        }

        /// <summary>
        /// 这里应该发送一个网络请求，去向服务器删除数据
        /// </summary>
        IEnumerator RemoveAndRefresh(List<string> _list)
        {
            Debuger.Log("RemoveAndRefresh");
            // Removes the ids from type 3 favourites, as FavorDesignListUI2 does.
            yield return StartCoroutine(
                         APIConnection.instance.changeFavorStateThreads(3, _list, false));
            // Reloads currentPage so the recycled views are refilled or hidden from the fresh
            // result.
            loadData(currentPage);
            yield return null;
        }

        #region 全选和取消全选

        private void selectedAllGameObjects()
        {
            int num = uis.Count;

            if (selectedGameObjects == null)
            {
                selectedGameObjects = new List<GameObject>();
            }

            // This works as a toggle. If the number selected equals the number of shown views,
            // everything is deselected. Otherwise every shown view is selected.
            if (uis.FindAll(ui => ui.gameObject.activeSelf).Count == selectedGameObjects.Count)
            {
                // Deselect branch: every view in the pool, visible or not, is set to unselected.
                for (int i = 0; i < num; i++)
                {
                    uis[i].gameObject.GetComponent<BriefFavorDesignInfoView>().setSelectedState(false);
                }
            }
            else
            {
                for (int i = 0; i < num; i++)
                {
                    // Only visible views are selected; hidden pool entries are not touched.
                    if (uis[i].gameObject.activeSelf)
                        uis[i].gameObject.GetComponent<BriefFavorDesignInfoView>().setSelectedState(true);
                }
            }
        }

        private void unSelectedAllGameObjects()
        {
            int num = uis.Count;

            if (selectedGameObjects == null)
            {
                selectedGameObjects = new List<GameObject>();
            }

            for (int i = 0; i < num; i++)
            {
                uis[i].gameObject.GetComponent<BriefFavorDesignInfoView>().setSelectedState(false);
            }
        }
        #endregion

        //等待网络请求的读取数据
        public override void loadData(int _page = 0)
        {
            // Cancels any load or delete coroutine still running on this object, so an earlier
            // response cannot overwrite the page asked for now.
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
            request.AddField("type", "3"); //只需要区分搜出来
            request.AddField("token", LoginUI.userData.data.token);
            request.Send();

            // Waits for the request that Send already started to finish.
            yield return StartCoroutine(request);


            // With no response, result is null and the views are left unchanged.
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
                    // Only the status code is read first; the full HouseListData is parsed only on
                    // success.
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
                    // Parse errors and exceptions thrown while filling the views are logged here;
                    // views already filled stay as they are.
                    Debuger.Log(e.ToString());
                }
            }

            yield return null;
        }
    }
}
