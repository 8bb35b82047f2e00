/*
 * Base for paged list screens that show server results in a fixed pool of view slots. loadData
 * records the page, hides selection marks and starts loadDataThread. That coroutine posts paging
 * and search fields to the URL a subclass returns from getLoadUrl, and the reply code chooses
 * between filling the list, clearing it or forcing a new login. setUIData fills as many slots as
 * there are items, hides the rest and sets the page-turn control from the total count. Select,
 * select-all, cancel and delete buttons act on a selection list, and after a delete the current
 * page is reloaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElraNix.UI;
using BestHTTP;
using LitJson;
using System;
using ElraNix.DataNotConfuser;

namespace ElraNix
{

    public class VirtualListUI<T> : UIInterface where T : UIData
    {

        /// <summary>
        /// Fixed pool of item views. Results beyond its size are not shown, and deleted entries are
        /// moved to its end.
        /// </summary>
        [SerializeField]
        protected List<UIInterface> uis;
        [SerializeField]
        protected UITurnPage m_UITurnPage;
        [SerializeField]
        protected ScrollRect m_ScrollRect;

        LoadingState loadingState;


        protected int currentPage; //当前页码



        /// <summary>
        /// Sent as search_name, and search_style_id as search_style, with every list request;
        /// ResetSearchContent empties both.
        /// </summary>
        [SerializeField]
        protected string search_name;
        [SerializeField]
        protected string search_style_id;

        /// <summary>
        /// Holds the last page parsed as T from a 1001 reply.
        /// </summary>
        [SerializeField]
        public T listData;

        //删除链表；
        [SerializeField]
        protected List<GameObject> selectedGameObjects;

        /// <summary>
        /// Bound by addButtonListen, so each must be assigned before that runs.
        /// </summary>
        public Button selectedButton;
        public Button selectAllButton;
        public Button deleteButton;
        public Button cancelButton;

        public GameObject gameObjectsGrid;

        public VirtualSearchManager m_VirtualSearchManager;

        /// <summary>
        /// Items per page. It is sent as page_num and used to turn the total count into a page
        /// count.
        /// </summary>
        [SerializeField]
        protected int page_num = 20;

        /// <summary>
        /// Registers this list with the search manager and resets it each time the screen is shown.
        /// </summary>
        public void OnEnable ()
        {
            if (m_VirtualSearchManager != null) {
                m_VirtualSearchManager.SetUIInterface (this);
                m_VirtualSearchManager.Reset ();
            }
        }



        /// <summary>
        /// Reloads the page that was last requested.
        /// </summary>
        public override void refreshUI ()
        {
            Debuger.LogError ("Inherit from VirtualListUI refreshUI!");
            loadData (currentPage);
        }

        /// <summary>
        /// Dispatches on the runtime type of the data. null hides every slot, and hides the
        /// page-turn control only on page 0, so an empty later page keeps it for navigating back.
        /// Types other than the two list types are ignored.
        /// </summary>
        public override void setUIData (UIData _data)
        {

            #region pattern


            if (_data == null) {
                for (int i = uis.Count, j = 0; j < i; j++) {
                    uis [j].gameObject.SetActive (false);
                }
                if (currentPage == 0) {
                    m_UITurnPage.gameObject.SetActive (false);
                }
            } else if (_data is HouseListData) {
                setHouseListData (_data as HouseListData);
            } else if (_data is FavorProductListData) {
                setFavorProductListData (_data as FavorProductListData);
            }
            #endregion
        }



        /// <summary>
        /// Fills slots from the list items, capped at the pool size, then rounds the page count up.
        /// For example, 45 items at 20 per page give 2 full pages plus a remainder, so 3 pages.
        /// Unlike the house variant, Init receives only the page count.
        /// </summary>
        void setFavorProductListData (FavorProductListData _data)
        {
            
            Debuger.Log ("FavorProductListData!");

            int count = _data.data.list.Count;

            if (count > uis.Count) {
                count = uis.Count;
            }
            for (int i = 0; i < count; i++) {
                uis [i].setUIData (_data.data.list [i]);
            }

            //close unassigned ui.
            if (count < uis.Count) {
                for (int i = uis.Count, j = count; j < i; j++) {
                    uis [j].gameObject.SetActive (false);
                }
            }

            try{
                int total_num = 0;
                if (_data.data.total_num != null) {
                    total_num = int.Parse (_data.data.total_num);
                } else {
                    Debuger.LogError ("数量有问题，无法查看到~");
                }
                // A missing or zero total returns here. That also skips the scroll reset below and
                // leaves the page-turn control as it was.
                if (total_num == 0) {
                    return;
                }
                int _total_page = total_num / page_num;
                if (total_num % page_num != 0) {
                    ++_total_page;
                }

                Debuger.Log ("_total_page :" + _total_page);
                m_UITurnPage.gameObject.SetActive (true);
                m_UITurnPage.Init (_total_page);
            } catch (Exception ex) {
                Debuger.LogError (ex.ToString ());
            }
            // A vertical normalized position of 1 is the top of a ScrollRect, so each new page
            // starts scrolled to the top.
            m_ScrollRect.verticalNormalizedPosition = 1;
        }

        /// <summary>
        /// Fills slots the same way as the product variant, but takes the total from count, falling
        /// back to total_num. The current page is passed to Init so the control can show it.
        /// </summary>
        void setHouseListData (HouseListData _data)
        {
            int count = _data.data.list.Count;

            if (count > uis.Count) {
                count = uis.Count;
            }


            for (int i = 0; i < count; i++) {
                uis [i].setUIData (_data.data.list [i]);
            }

            //close unassigned ui.
            if (count < uis.Count) {
                for (int i = uis.Count, j = count; j < i; j++) {
                    uis [j].gameObject.SetActive (false);
                }
            }
            try{
                int total_num = 0;
                if (_data.data.count != null) {
                    total_num = int.Parse (_data.data.count);
                } else if (_data.data.total_num != null) {
                    total_num = int.Parse (_data.data.total_num);
                } else {
                    Debuger.LogError ("数量有问题，无法查看到~");
                }
                if (total_num == 0) {
                    return;
                }
                int _total_page = total_num / page_num;
                if (total_num % page_num != 0) {
                    ++_total_page;
                }
                m_UITurnPage.gameObject.SetActive (true);
                m_UITurnPage.Init (_total_page, currentPage);
            } catch (Exception ex) {
                Debuger.LogError (ex.ToString ());
            }
            m_ScrollRect.verticalNormalizedPosition = 1;
        }

        /// <summary>
        /// Subclasses supply the endpoint by overriding this, and loadDataThread builds its Uri
        /// from the result. The base only logs and returns null.
        /// </summary>
        public virtual string getLoadUrl ()
        {
            Debuger.LogError ("Not Implemented !!!");
            return null;
        }

        /// <summary>
        /// StopAllCoroutines cancels any earlier request still waiting, so a slow reply for a
        /// previous page cannot overwrite the new one. currentPage is set first so refreshUI and
        /// the house page control use the requested page.
        /// </summary>
        public override void loadData (int _page = 0)
        {
            Debuger.LogError ("Stop All Coroutines! in VirutalListUI");
            StopAllCoroutines ();
            currentPage = _page;
            //delete unselected marks.
            unDisplaySelectedMarks ();
            Debuger.LogError ("VirtualListUI.loadData()");
            StartCoroutine (loadDataThread (_page));
        }

        /// <summary>
        /// The base implementation only logs an error.
        /// </summary>
        public virtual void AddPostData(HTTPRequest _request)
        {
            Debuger.LogError ("Not Implemented !!!");
        }

        /// <summary>
        /// Posts user id, token, page size, page index and the two search fields. The reply is
        /// parsed once for its code: 1001 reparses it as T and shows it, 1002 clears the list, 1003
        /// forces a new login, and 1000 is logged. A parse or display failure clears the list and
        /// shows a snackbar, while a null response changes nothing.
        /// </summary>
        public virtual IEnumerator loadDataThread (int _page)
        {

            HTTPRequest request = new HTTPRequest (new Uri (getLoadUrl ()), HTTPMethods.Post);
            request.AddField ("user_id", LoginUI.userData.data.user_id);
            request.AddField ("page_num", page_num.ToString ());
            request.AddField ("page", _page.ToString ());
            request.AddField ("search_name", search_name);
            request.AddField ("search_style", search_style_id);
            request.AddField ("token", LoginUI.userData.data.token);

            request.Send ();
            yield return StartCoroutine (request);

            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log (getLoadUrl () + ":resutl =》" + result);
            Debuger.Log ("Request url: " + getLoadUrl ());
            if (result != null) {
                try {
                    PreUIData predata = JsonMapper.ToObject<PreUIData> (result);
                    if (predata.code.Equals ("1000")) {
                        Debuger.LogError ("VirtualListUI,提交的数据错误！");
                    } else if (predata.code.Equals ("1001")) {
                        listData = JsonMapper.ToObject<T> (result);
                        setUIData (listData);
                    } else if (predata.code.Equals ("1002")) {
                        setUIData (null);
                    } else if (predata.code.Equals ("1003")) {
                        StaticFunction.ReLogIn ("Oops, 帐号在别处登录，请重新登录！");
                    }
                } catch (Exception e) {
                    setUIData (null);
                    MaterialUI.SnackbarManager.Show ("系统返回信息错误！！", 1, new Color (0, 0, 0, 1), new Color (255, 255, 255, 255), 18, string.Empty, () => {
                        Debuger.Log ("Action clicked");
                    });
                    Debuger.Log (e.ToString ());
                }
            }
            yield return null;
        }

        #region 选中显示，和其他操作。

        /// <summary>
        /// Shows or hides the selection mark on each slot of the four recognised view types; other
        /// types are skipped silently.
        /// </summary>
        public void displaySelectedMarks (bool _isdisplay)
        {

            for (int i = uis.Count, j = 0; j < i; j++) {
                if (uis [j] is BriefMyDesignInfoView) {
                    (uis [j] as BriefMyDesignInfoView).displaySelectedMark (_isdisplay);
                } else if (uis [j] is BriefFavorHouseInfoView) {
                    (uis [j] as BriefFavorHouseInfoView).displaySelectedMark (_isdisplay);
                } else if (uis [j] is BriefFavorProductInfoView) {
                    (uis [j] as BriefFavorProductInfoView).displaySelectedMark (_isdisplay);
                }
                else if (uis [j] is BriefFavorDesignInfoView)
                {
                    (uis[j] as BriefFavorDesignInfoView).displaySelectedMark(_isdisplay);
                }
            }
        }

        /// <summary>
        /// Clears the selected state of each recognised view and logs an error for any other type.
        /// </summary>
        void unSelectedMarks ()
        {
            for (int i = uis.Count, j = 0; j < i; j++) {
                if (uis [j] is BriefMyDesignInfoView) {
                    (uis [j] as BriefMyDesignInfoView).setSelectedState (false);
                } else if (uis [j] is BriefFavorHouseInfoView) {
                    (uis [j] as BriefFavorHouseInfoView).setSelectedState (false);
                } else if (uis [j] is BriefFavorProductInfoView) {
                    (uis [j] as BriefFavorProductInfoView).setSelectedState (false);
                }
                else if(uis[j] is BriefFavorDesignInfoView)
                {
                    (uis[j] as BriefFavorDesignInfoView).setSelectedState(false);
                }
                else
                {
                    Debuger.LogError("管理的类型错误！");
                }

            }
        }

        void displaySelectedMarks ()
        {
            displaySelectedMarks (true);
        }

        void unDisplaySelectedMarks ()
        {
            displaySelectedMarks (false);
        }



        /// <summary>
        /// Cancel runs two listeners in order: first clear the selection state, then hide the
        /// marks. Each call adds the listeners again, so after a second call every click runs them
        /// twice.
        /// </summary>
        public void addButtonListen ()
        {
            selectedButton.onClick.AddListener (displaySelectedMarks);
            cancelButton.onClick.AddListener (unSelectedMarks);
            cancelButton.onClick.AddListener (unDisplaySelectedMarks);
            deleteButton.onClick.AddListener (removeSelectedGameObjectFromList);
            selectAllButton.onClick.AddListener (selectedAllGameObjects);
        }

        /// <summary>
        /// Creates the list on first use and ignores duplicates.
        /// </summary>
        public void addToSelectedGameObjects (GameObject _obj)
        {
            if (selectedGameObjects == null) {
                selectedGameObjects = new List<GameObject> ();
            }
            if (!selectedGameObjects.Contains (_obj))
                selectedGameObjects.Add (_obj);
        }

        public void removeFromSelectedGameObjects(GameObject _obj)
        {
            if(selectedGameObjects==null)
            {
                return;
            }
            if(selectedGameObjects.Contains(_obj))
            {
                selectedGameObjects.Remove(_obj);
            }
        }

        /// <summary>
        /// Walks the selection backwards so RemoveAt(i) never shifts an entry not yet visited. Each
        /// object is parented to this object and then to the grid, which places it last under the
        /// grid. uis is reordered the same way so slot order matches the grid. The house_id of each
        /// object is collected for RemoveAndRefresh, which reads the first id, so the early returns
        /// on a null or empty selection matter.
        /// </summary>
        public virtual void removeSelectedGameObjectFromList ()
        { 
            if (selectedGameObjects == null) {
                return;
            }
            if (selectedGameObjects.Count == 0) {
                return;
            }
            int count = selectedGameObjects.Count;
            List<string> list = new List<string> ();
            for (int i = count - 1; i >= 0; i--) {
                selectedGameObjects [i].SetActive (false);
                selectedGameObjects [i].transform.parent = gameObject.transform;
                selectedGameObjects [i].transform.parent = gameObjectsGrid.transform;
                selectedGameObjects [i].SetActive (true);
                var _UIInterface = selectedGameObjects [i].GetComponent<UIInterface> ();
                list.Add ((_UIInterface as BriefMyDesignInfoView).basedata.house_id);
                uis.Remove (_UIInterface);
                uis.Add (_UIInterface);
                selectedGameObjects.RemoveAt (i);

            }
            StartCoroutine (RemoveAndRefresh (list));
        }

        /// <summary>
        /// Joins the ids with commas, so [a, b, c] becomes a,b,c, then waits for the removal
        /// request and reloads the current page. _list must hold at least one id.
        /// </summary>
        public virtual IEnumerator RemoveAndRefresh (List<string> _list)
        {
            Debuger.LogError ("Virtual List UI :RemoveAndRefresh");
            int count = _list.Count;
            string ids = _list [0];
            for(int i = 1,j=count;i<j;i++)
            {
                ids += "," + _list [i];
            }
            yield return StartCoroutine(APIConnection.instance.RemovePersonVirtual (ids));
            loadData (currentPage);
            yield return null;

        }




        /// <summary>
        /// Counts slots whose own active flag is set, ignoring the state of their parents.
        /// </summary>
        protected int GetActiveGameObjectNum ()
        {
            int count = 0;
            for (int i = uis.Count, j = 0; j < i; j++) {
                if (uis [j].gameObject.activeSelf) {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Acts as a toggle. When the number of active slots equals the selection count, every slot
        /// is deselected; otherwise every active slot is selected. With 5 active slots, 5 selected
        /// clears all, while 3 selected selects all 5. Every slot must carry BriefMyDesignInfoView.
        /// </summary>
        public virtual void selectedAllGameObjects(){
            int count = uis.Count;
            if (selectedGameObjects == null) {
                selectedGameObjects = new List<GameObject> ();
            }
            if (GetActiveGameObjectNum () == selectedGameObjects.Count) {
                for (int i = 0; i < count; i++) {
                    uis [i].gameObject.GetComponent<BriefMyDesignInfoView> ().setSelectedState (false);
                }
            } else {
                for (int i = 0; i < count; i++) {
                    if (uis [i].gameObject.activeSelf) {
                        uis [i].gameObject.GetComponent<BriefMyDesignInfoView> ().setSelectedState (true);
                    }
                }
            }
        }

        /// <summary>
        /// Deselects every slot, active or not, through BriefMyDesignInfoView.
        /// </summary>
        public virtual void unSelectedAllGameObjects(){
            int count = uis.Count;
            if (selectedGameObjects == null) {
                selectedGameObjects = new List<GameObject> ();
            }
            for(int i=0;i<count;i++){
                uis[i].gameObject.GetComponent<BriefMyDesignInfoView>().setSelectedState(false);
            }
        }
        #endregion

        /// <summary>
        /// Only clears search state; the list is not reloaded here.
        /// </summary>
        public override void resetUI ()
        {
            ResetSearchContent ();
        }

        #region 搜索内容设置相关
        /// <summary>
        /// Empties both search fields so the next request sends empty strings, and resets the
        /// search manager when one is set.
        /// </summary>
        public virtual void ResetSearchContent ()
        {
            search_name = string.Empty;
            if (m_VirtualSearchManager != null)
                m_VirtualSearchManager.Reset ();
            search_style_id = string.Empty;
        }

        public virtual void SetSearchName (string _name)
        {
            search_name = _name;
        }

        public virtual void setSearchStyle (string _style)
        {
            search_style_id = _style;
        }
        #endregion
    }
}
