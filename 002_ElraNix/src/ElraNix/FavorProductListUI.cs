/*
 * Shows one page of the user's favorited products in a fixed pool of item views, fetched from the
 * server with a form POST, and lets the user select views and remove them from favorites. Each
 * response is clamped to the pool size, and any views left over are hidden. The page turner is set
 * from the server's total count. The item list, the selection list and currentPage are shared by
 * all the handlers. Removal reorders the pool, sends the removed ids to the server, and then
 * reloads currentPage. That reload is correct because loadData records the page before each fetch.
 */
using UnityEngine;
using BestHTTP;
using UnityEngine.UI;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using ElraNix.UI;
using ElraNix.DataNotConfuser;

namespace ElraNix
{
    public class FavorProductListUI : UIInterface
    {

        /// <summary>
        /// Set in Awake to the last instance that woke, so other code can reach this view through
        /// the class.
        /// </summary>
        public static FavorProductListUI instance;

        /// <summary>
        /// Fixed pool of item views. Filling always starts at index 0, so moving removed views to
        /// the end keeps the remaining ones in the front slots.
        /// </summary>
        [SerializeField]
        List<UIInterface> uis;
        [SerializeField]
        List<GameObject> selectedGameObjects;

        public Button selectedButton;
        public Button selectAllButton;
        public Button deleteButton;
        public Button cancelButton;

        public GameObject gameObjectsGrid;

        [SerializeField]
        private UITurnPage m_UITurnPage;

        [SerializeField]
        private ScrollRect m_ScrollRect;

        /// <summary>
        /// Declared but not read or written in this class.
        /// </summary>
        DataNotConfuser.LoadingState loadingState;

        int currentPage;

        /// <summary>
        /// Items requested per page; also the divisor for the page-count rounding.
        /// </summary>
        [SerializeField]
        private int page_num = 20;
        [SerializeField]
        private string search_name;

        [SerializeField]
        private string search_style;

        /// <summary>
        /// Keeps the last successfully parsed list response.
        /// </summary>
        [SerializeField]
        private FavorProductListData m_FavorProductListData;


        public FavorProductListUI()
        {
        }
        /// <summary>
        /// Runs before Start, so instance is set before any button can fire.
        /// </summary>
        public void Awake()
        {
            instance = this;
        }
        // Use this for initialization
        public void Start()
        {
            addButtonListen();
        }

        /// <summary>
        /// A null argument clears the screen by hiding every pooled view and the page turner; other
        /// data types than the favorites list are ignored.
        /// </summary>
        public override void setUIData(UIData _data)//实现API内的方法，刷新UI数据并显示。
        {
            if (_data == null)
            {
                for (int i = uis.Count, j = 0; j < i; j++)
                {
                    uis[j].gameObject.SetActive(false);
                }
                m_UITurnPage.gameObject.SetActive(false);
                return;
            }
            if (_data is DataNotConfuser.FavorProductListData)
            {
                setFavorProductListData(_data as DataNotConfuser.FavorProductListData);
            }

        }


        /// <summary>
        /// 收藏中  设置数据
        /// </summary>
        private void setFavorProductListData(DataNotConfuser.FavorProductListData _data)
        {
            Debuger.Log("FavorProductListData!");

            // Only as many items as there are pooled views are shown; extra items in the response
            // are dropped.
            int num = _data.data.list.Count;
            if (num > uis.Count)
            {
                num = uis.Count;
            }
            for (int i = 0; i < num; i++)
            {

                uis[i].setUIData(_data.data.list[i]);
            }
            // Views past the filled count are hidden so that stale items from a previous page do
            // not stay on screen.
            if (num < uis.Count)
            {
                for (int i = uis.Count, j = num; j < i; j++)
                {
                    uis[j].gameObject.SetActive(false);
                }
            }
            //设置一共有多少页 (total_num / page_num rounded up), on the page shown
            m_UITurnPage.gameObject.SetActive(true);
            // Worked example: total_num "45" with page_num 20 gives (45 + 19) / 20 = 3 pages. A
            // non-numeric total throws here, and the exception is caught and logged by
            // loadDataThread.
            m_UITurnPage.Init((int.Parse(_data.data.total_num) + page_num - 1) / page_num, currentPage);
        }
        /// <summary>
        /// Fills the pool from a plain list with the same clamp-and-hide steps, without touching
        /// the page turner.
        /// </summary>
        private void setMyDesignListData(DataNotConfuser.MyDesignListData _data)
        {
            Debuger.Log("setMyDesignListData!");

            int numbers = _data.data.Count;
            if (numbers > uis.Count)
            {
                numbers = uis.Count;
            }
            for (int i = 0; i < numbers; i++)
            {

                uis[i].setUIData(_data.data[i]);
            }
            if (numbers < uis.Count)
            {
                for (int i = uis.Count, j = numbers; j < i; j++)
                {
                    uis[j].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// 设置 家居 类的商品
        /// </summary>
        /// <param name="_data"></param>
        private void setHouseListData(DataNotConfuser.HouseListData _data)
        {
            // Same clamp, fill and hide steps as the favorites list, for house list data.
            int num = _data.data.list.Count;
            if (num > uis.Count)
            {
                num = uis.Count;
            }
            for (int i = 0; i < num; i++)
            {
                uis[i].setUIData(_data.data.list[i]);
            }
            if (num < uis.Count)
            {
                for (int i = uis.Count, j = num; j < i; j++)
                {
                    uis[j].gameObject.SetActive(false);
                }
            }
        }

        // ================================================================== 辅助按钮

        /// <summary>
        /// 是否显示选项
        /// </summary>
        /// <param name="_isdisplay"></param>
        public void displaySelectedMarks(bool _isdisplay)
        {
            // Only views of type BriefFavorProductInfoView get the mark shown or hidden; other
            // view types are skipped.
            for (int i = uis.Count, j = 0; j < i; j++)
            {
                if (uis[j] is BriefFavorProductInfoView)
                {
                    (uis[j] as BriefFavorProductInfoView).displaySelectedMark(_isdisplay);
                }
            }
        }

        /// <summary>
        /// 取消所选
        /// </summary>
        void unSelectedMarks()
        {
            // Clears the selected state on each favorite view; the selection list itself is not
            // changed here.
            for (int i = uis.Count, j = 0; j < i; j++)
            {
                if (uis[j] is BriefFavorProductInfoView)
                {
                    (uis[j] as BriefFavorProductInfoView).setSelectedState(false);
                }
            }
        }
        /// <summary>
        /// 是否显示选项
        /// </summary>
        void displaySelectedMarks()
        {
            displaySelectedMarks(true);
        }
        void unDisplaySelectedMarks()
        {
            displaySelectedMarks(false);
        }
        /// <summary>
        /// 初始化 按键delegate
        /// </summary>
        public void addButtonListen()
        {
            // Called once from Start; calling it again would add duplicate listeners.
            selectedButton.onClick.AddListener(this.displaySelectedMarks);
            cancelButton.onClick.AddListener(this.unDisplaySelectedMarks);
            // Cancel has two listeners, so it both hides the marks and clears their selected
            // state.
            cancelButton.onClick.AddListener(this.unSelectedMarks);
            deleteButton.onClick.AddListener(this.removeSelectedGameObjectFromList);
            selectAllButton.onClick.AddListener(this.selectedAllGameObjects);
        }

        /// <summary>
        /// 从所选中 添加
        /// </summary>
        public void addToSelectedGameObjects(GameObject _obj)
        {
            // The list is created lazily, and the Contains check keeps each object at most once.
            if (selectedGameObjects == null)
            {
                selectedGameObjects = new List<GameObject>();
            }
            if (!selectedGameObjects.Contains(_obj))
            {
                selectedGameObjects.Add(_obj);
            }
        }
        /// <summary>
        /// 从所选中 移除
        /// </summary>
        public void removeFromSelectedGameObjects(GameObject _obj)
        {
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
        /// 从队列中移除
        /// </summary>
        public void removeSelectedGameObjectFromList()
        {
            // Does nothing when nothing is selected, so no server call is made.
            if (selectedGameObjects == null)
            {
                return;
            }
            if (selectedGameObjects.Count == 0)
            {
                return;
            }
            int count = selectedGameObjects.Count;
            List<string> _removeLists = new List<string>();

            // Walks backward so that RemoveAt(i) never shifts entries that have not yet been
            // visited.
            for (int i = count - 1; i >= 0; i--)
            {
                selectedGameObjects[i].SetActive(false);
                selectedGameObjects[i].transform.parent = this.gameObject.transform;
                /// 设置位置顶端
                selectedGameObjects[i].transform.parent = gameObjectsGrid.transform;
                selectedGameObjects[i].SetActive(false);
                //移除后，uis里边元素全部前移
                UIInterface _removeUI = selectedGameObjects[i].GetComponent<UIInterface>();
                // Assumes every selected object carries a BriefFavorProductInfoView; the goods_id
                // values collected here are what the server is told to remove.
                _removeLists.Add((_removeUI as BriefFavorProductInfoView).basedata.goods_id);

                // Moving the view to the end of the pool lets the next fill put the remaining
                // items in the front slots.
                uis.Remove(_removeUI);
                uis.Add(_removeUI);
                selectedGameObjects.RemoveAt(i);

            }
            // The server call and the reload run only after the whole selection has been
            // processed, in one batch.
            StartCoroutine(RemoveAndRefresh(_removeLists));


        }
        IEnumerator RemoveAndRefresh(List<string> _list)
        {
            // Waits for the favorite-state request to finish before reloading, so the reloaded
            // page reflects the removal.
            yield return StartCoroutine(APIConnection.instance.changeFavorStateThreads(2, _list, false));
            loadData(currentPage);
            yield return null;
        }
        public void RemoveSingleProductAndRefresh(string _removeProductId)
        {
            StartCoroutine(RemoveAndRefresh(_removeProductId));

        }

        IEnumerator RemoveAndRefresh(string _removeProductId)
        {
            // Single-item variant that uses the single-id API call and then reloads the same page.
            yield return StartCoroutine(APIConnection.instance.changeFavorStateThread(2, _removeProductId, false));

            loadData(currentPage);
            yield return null;
        }
        /// <summary>
        /// 全选,如果已全选则全取消
        /// </summary>
        void selectedAllGameObjects()
        {
            // The first branch toggles everything off. With 5 active views and 5 selected, all are
            // unselected; with 5 active and 2 selected, all 5 active views are selected.
            int num = uis.Count;
            if (selectedGameObjects == null)
            {
                selectedGameObjects = new List<GameObject>();
            }
            // Compares the selection count with the shown views, so the "all selected, so
            // unselect" branch fires when every shown view is marked; hidden views are never marked.
            if (uis.FindAll(ui => ui.gameObject.activeSelf).Count == selectedGameObjects.Count)
            {
                for (int i = 0; i < num; i++)
                {
                    uis[i].gameObject.GetComponent<BriefFavorProductInfoView>().setSelectedState(false);
                }
            }
            else
            {
                for (int i = 0; i < num; i++)
                {
                    if (uis[i].gameObject.activeSelf)
                        uis[i].gameObject.GetComponent<BriefFavorProductInfoView>().setSelectedState(true);
                }
            }
        }

        /// <summary>
        /// Clears the selected state on every pooled view, visible or not; each one must carry a
        /// BriefFavorProductInfoView.
        /// </summary>
        void unSelectedAllGameObjects()
        {
            int num = uis.Count;
            if (selectedGameObjects == null)
            {
                selectedGameObjects = new List<GameObject>();
            }
            for (int i = 0; i < num; i++)
            {
                uis[i].gameObject.GetComponent<BriefFavorProductInfoView>().setSelectedState(false);
            }

        }

        public override void loadData(int _page = 0)
        {
            // Stops every coroutine on this behaviour, so an earlier page load that is still
            // running cannot overwrite the newer page.
            StopAllCoroutines();
            // Recorded before the fetch so that the page turner and later reloads after removal
            // use this page.
            currentPage = _page;
            StartCoroutine(loadDataThread(_page));
        }

        public IEnumerator loadDataThread(int _page)
        {
            HTTPRequest request = new HTTPRequest(new System.Uri(UrlManager.GetFavorListUrl()), HTTPMethods.Post);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("page_num", page_num.ToString());
            request.AddField("page", _page.ToString());
            request.AddField("search", search_name);
            request.AddField("type", "2");
            request.AddField("token", LoginUI.userData.data.token);
            request.Send();
            // HTTPRequest is an enumerator in BestHTTP, so yielding it waits until the request
            // completes.
            yield return StartCoroutine(request);
            // A failed request leaves Response null. The result is then null and the screen is
            // left unchanged.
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
                    // The response is parsed first only to read its code, and then parsed again in
                    // full for the success case.
                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);


                    if (predata.code.Equals("1000"))
                    {

                    }
                    else if (predata.code.Equals("1001"))
                    {
                        {
                            m_FavorProductListData = JsonMapper.ToObject<FavorProductListData>(result);
                            setUIData(m_FavorProductListData);
                        }

                    }
                    else if (predata.code.Equals("1002"))
                    {
                        // This code clears all views and the page turner through the null path of
                        // setUIData.
                        setUIData(null);
                    }
                    else
                    {
                        // Any code other than the three checked ones sends the user back to log
                        // in.
                        StaticFunction.ReLogIn("Oops, 帐号在别处登录，请重新登录！");
                    }
                }
                catch (System.Exception e)
                {

                    // Parse or display errors are only logged, and the current UI stays as it was.
                    Debuger.Log(e.ToString());
                }
            }

            yield return null;
        }

    }
}
