/*
 * Paged list of the user's works with search filters and multi-select deletion. loadData cancels
 * running coroutines and POSTs page, page size, search name and style id; a 1001 response is
 * stored and rendered by SetWorkListData into a fixed pool of row views plus a pager, 1002 clears
 * the rows, and any code but 1000, 1001 or 1002 forces a new login. Rows chosen through the
 * select, select-all and cancel buttons are collected in selectedGameObjects. Deleting moves them
 * to the end of the grid and pool, sends their ids in one comma-joined request, then reloads the
 * current page. resetUI and the search setters only change the filters; a later loadData applies
 * them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using iBoxDB.LocalServer;
using ElraNix.DataNotConfuser;
using ElraNix.UI;
using LitJson;
using BestHTTP;
namespace ElraNix
{
    public class WorkListUI : UIInterface
    {
        /// <summary>
        /// Overwritten by each Awake, so it refers to the last instance awakened.
        /// </summary>
        public static WorkListUI instance;
        /// <summary>
        /// Fixed pool of row views set in the inspector; its order is the display order, and rows
        /// beyond the current page's entries are hidden rather than removed.
        /// </summary>
        [SerializeField]
        private List<UIInterface> uis;
        /// <summary>
        /// Rows currently marked for deletion; created on first use and kept free of duplicates by
        /// addToSelectedGameObjects.
        /// </summary>
        [SerializeField]
        private List<GameObject> selectedGameObjects;
        public Button selectedButton;
        public Button selectAllButton;
        public Button deleteButton;
        public Button cancelButton;
        public GameObject gameObjectsGrid;
        public VirtualSearchManager m_VirtualSearchManager;
        [SerializeField]
        private UITurnPage m_UITurnPage;
        [SerializeField]
        private ScrollRect m_ScrollRect;
        /// <summary>
        /// Works per page, sent to the server and used as the divisor for the page count; a value
        /// set in the inspector overrides the default of 20.
        /// </summary>
        [SerializeField]
        private int page_num = 20;
        private DataNotConfuser.LoadingState loadingState;

        /// <summary>
        /// Page index of the last loadData call; reused by refreshUI, by the pager and by the
        /// reload after deletion.
        /// </summary>
        private int currentPage;

        [SerializeField]
        private string search_name;
        [SerializeField]
        private string search_style;
        /// <summary>
        /// Sent as search_style in the list request.
        /// </summary>
        public string search_style_id = string.Empty;

        [SerializeField]
        private WorkListData m_WorkListData;
        public void Awake()
        {
            instance = this;
        }
        // Use this for initialization
        public void Start()
        {
            addButtonListen();
        }
        public void OnEnable()
        {
            // Each activation hands this screen to the search manager and resets it, when one is
            // assigned.
            if (m_VirtualSearchManager != null)
            {
                m_VirtualSearchManager.SetUIInterface(this);
                m_VirtualSearchManager.Reset();
            }
        }

        /// <summary>
        /// A null payload means the server reported no results: every row is hidden, and the pager
        /// is hidden only when on the first page (page 0).
        /// </summary>
        public override void setUIData(UIData _data)
        {
            if (_data == null)
            {
                for (int i = 0, count = uis.Count; i < count; i++)
                {
                    uis[i].gameObject.SetActive(false);
                }
                if (currentPage == 0)
                {
                    m_UITurnPage.gameObject.SetActive(false);
                }
            }
            else if (_data is HouseListData)
            {
                SetWorkListData(_data as WorkListData);
            }
            else if (_data is WorkListData)
            {
                SetWorkListData(_data as WorkListData);
            }
        }

        private void SetWorkListData(WorkListData _data)
        {
            // The entry count is clamped to the pool size; with 25 entries and 20 rows, only 20
            // are shown.
            int count = _data.data.list.Count;
            if (count > uis.Count)
            {
                count = uis.Count;
            }
            for (int i = 0; i < count; i++)
            {
                uis[i].gameObject.SetActive(true);
                uis[i].setUIData(_data.data.list[i]);
            }
            if (count < uis.Count)
            {
                // Remaining rows are hidden so entries from a previous page do not linger.
                for (int i = count, max = uis.Count; i < max; i++)
                {
                    uis[i].gameObject.SetActive(false);
                }
            }

            try
            {
                // A null or non-numeric count throws here and is only logged; the scroll reset
                // after the catch still runs.
                int total_num = int.Parse(_data.data.count);
                // A zero total returns early, leaving the pager unchanged and skipping the scroll
                // reset.
                if (total_num == 0)
                {
                    return;
                }
                // Ceiling division: 45 works at 20 per page gives 2 with remainder 5, so 3 pages.
                int page_zongshu = total_num / page_num;
                if (total_num % page_num != 0)
                {
                    page_zongshu++;
                }
                Debuger.Log("_total_page :" + page_zongshu);
                m_UITurnPage.gameObject.SetActive(true);
                m_UITurnPage.Init(page_zongshu, currentPage);
            }
            catch (Exception e)
            {
                Debuger.LogError(e.ToString());
            }


            // 1 is the top of the scroll range, so a new page starts at its first row.
            m_ScrollRect.verticalNormalizedPosition = 1;
            
        }

        /// <summary>
        /// 展示选中按钮
        /// </summary>
        public void displaySelectedMarks(bool _isdisplay)
        {
            // Only rows that are BriefWorkInfoView have their mark toggled; other views in the
            // pool are skipped.
            for (int i = 0, count = uis.Count; i < count; i++)
            {
                if (uis[i] is BriefWorkInfoView)
                {
                    (uis[i] as BriefWorkInfoView).displaySelectedMark(_isdisplay);
                }
            }
        }
        /// <summary>
        /// 全部取消选中效果
        /// </summary>
        private void unSelectedMarks()
        {
            for (int i = 0, count = uis.Count; i < count; i++)
            {
                if (uis[i] is BriefWorkInfoView)
                {
                    (uis[i] as BriefWorkInfoView).setSelectedState(false);
                }
            }
        }
        /// <summary>
        /// 展示选中按钮
        /// </summary>
        private void displaySelectedMarks()
        {
            displaySelectedMarks(true);
        }
        /// <summary>
        /// 取消展示选中
        /// </summary>
        private void unDisplaySelectedMarks()
        {
            displaySelectedMarks(false);
        }
        public void addButtonListen()
        {
            // Listeners are added, not replaced, so calling this again would run each handler
            // twice. Cancel runs its two listeners in order: hide the marks, then clear the
            // selection.
            selectedButton.onClick.AddListener(displaySelectedMarks);
            cancelButton.onClick.AddListener(unDisplaySelectedMarks);
            cancelButton.onClick.AddListener(unSelectedMarks);
            deleteButton.onClick.AddListener(removeSelectedGameObjectFromList);
            selectAllButton.onClick.AddListener(selectedAllGameObjects);
        }
        public void addToSelectedGameObjects(GameObject _obj)
        {
            // Created lazily because the serialized list may be null; an object already in the
            // list is ignored.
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
            if (selectedGameObjects == null)
            {
                return;
            }
            if (selectedGameObjects.Contains(_obj))
            {
                selectedGameObjects.Remove(_obj);
            }
        }

        public void removeSelectedGameObjectFromList()
        {
            // Nothing happens when no row is selected, so RemoveAndRefresh always receives at
            // least one id.
            if (selectedGameObjects == null)
            {
                return;
            }
            if (selectedGameObjects.Count == 0)
            {
                return;
            }
            int count = selectedGameObjects.Count;
            List<string> ids = new List<string>();
            // Walking backward keeps RemoveAt(i) from shifting the entries not yet visited.
            for (int i = count - 1; i >= 0; i--)
            {
                selectedGameObjects[i].SetActive(false);
                // Passing through this object and back to the grid places the row as the grid's
                // last child.
                selectedGameObjects[i].transform.parent = this.gameObject.transform;
                selectedGameObjects[i].transform.parent = gameObjectsGrid.transform;
                selectedGameObjects[i].SetActive(true);
                UIInterface _obj = selectedGameObjects[i].GetComponent<UIInterface>();
                // The id sent for deletion is the row's house_id, read through BriefWorkInfoView.
                ids.Add((_obj as BriefWorkInfoView).basedata.house_id);
                // Moving the row to the end of uis keeps the pool order matching the new grid
                // order.
                uis.Remove(_obj);
                uis.Add(_obj);
                selectedGameObjects.RemoveAt(i);
            }

            //向服务器请求数据
            StartCoroutine(RemoveAndRefresh(ids));
        }

        IEnumerator RemoveAndRefresh(List<string> _list)
        {
            Debuger.Log("RemoveAndRefresh");
            int count = _list.Count;
            // Joins the ids with commas, so [a, b, c] becomes "a,b,c"; _list[0] is read without a
            // check, which relies on the caller never passing an empty list.
            string ids = _list[0];
            for (int i = 1;i<count;i++)
            {
                ids += "," + _list[i];
            }
            // The reload waits until the delete request coroutine finishes, so the refreshed page
            // comes after the removal.
            yield return StartCoroutine(APIConnection.instance.RemoveWorkFromWorkList(ids));
            loadData(currentPage);
            yield return null;
        }
        /// <summary>
        /// 获取有效gameobject的数量
        /// </summary>
        /// <returns></returns>
        private int GetActiveGameObjectNum()
        {
            int nums = 0;
            for (int i = 0, count = uis.Count; i < count; i++)
            {
                // activeSelf counts rows switched on themselves, regardless of their parents.
                if (uis[i].gameObject.activeSelf)
                {
                    nums++;
                }
            }
            return nums;
        }
        private void selectedAllGameObjects()
        {
            int count = uis.Count;
            if (selectedGameObjects == null)
            {
                selectedGameObjects = new List<GameObject>();
            }
            // Acts as a toggle: when the selection count equals the number of shown rows, every
            // row is unselected; otherwise every shown row is selected. Example: 5 shown and 5
            // selected clears all, while 5 shown and 3 selected selects all 5.
            if (GetActiveGameObjectNum() == selectedGameObjects.Count)
            {
                for (int i = 0; i < count; i++)
                {
                    uis[i].gameObject.GetComponent<BriefWorkInfoView>().setSelectedState(false);
                }
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    if (uis[i].gameObject.activeSelf)
                        uis[i].gameObject.GetComponent<BriefWorkInfoView>().setSelectedState(true);
                }
            }

        }
        /// <summary>
        /// Clears the selected state on every pooled row, hidden ones included; each row must carry
        /// a BriefWorkInfoView.
        /// </summary>
        private void unSelectedAllGameObjects()
        {
            int count = uis.Count;
            if (selectedGameObjects == null)
            {
                selectedGameObjects = new List<GameObject>();
            }
            for (int i = 0; i < count; i++)
            {
                uis[i].gameObject.GetComponent<BriefWorkInfoView>().setSelectedState(false);
            }
        }

        public override void resetUI()
        {
            ResetSearchContent();
        }

        /// <summary>
        /// Clears the name and style filters and resets the search manager without reloading. The
        /// style id is cleared after the manager reset, so it ends empty whatever that reset does.
        /// </summary>
        public virtual void ResetSearchContent()
        {
            search_name = string.Empty;
            if (m_VirtualSearchManager != null)
            {
                m_VirtualSearchManager.Reset();
            }
            search_style_id = string.Empty;
           
        }

        public virtual void SetSearchName(string _name)
        {
            search_name = _name;
        }

        public virtual void setSearchStyle(string _style)
        {
            search_style_id= _style;
        }

        /// <summary>
        /// Reloads the current page with the current filters.
        /// </summary>
        public override void refreshUI()
        {
            loadData(currentPage);
        }
        public override void loadData(int _page = 0)
        {
            // Stopping all coroutines keeps an older page response from overwriting this one; it
            // also stops any other coroutine on this component.
            StopAllCoroutines();
            currentPage = _page;
            StartCoroutine(loadDataThread(_page));
        }
        public IEnumerator loadDataThread(int _page)
        {
            // Posts user id, page size, page index, both search filters and token, then yields
            // until the request finishes.
            HTTPRequest request = new HTTPRequest(new Uri(UrlManager.GetMyWorkListUrl()), HTTPMethods.Post);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("page_num", page_num.ToString());
            request.AddField("page", _page.ToString());
            request.AddField("search_name", search_name);
            request.AddField("search_style", search_style_id);
            request.AddField("token", LoginUI.userData.data.token);
            request.Send();
            yield return StartCoroutine(request);
            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("resutl =》" + result);
            Debuger.Log("URL: " + UrlManager.GetMyWorkListUrl());
            if (result != null)
            {
                try
                {
                    // Code 1001 stores and renders the list, 1002 clears it, 1000 is ignored, and
                    // any other code forces a new login; parse errors are only logged.
                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    if (predata.code.Equals("1000"))
                    {
                    }
                    else if (predata.code.Equals("1001"))
                    {
                        m_WorkListData = JsonMapper.ToObject<WorkListData>(result);
                        setUIData(m_WorkListData);
                    }
                    else if (predata.code.Equals("1002"))
                    {
                        setUIData(null);
                    }
                    else
                    {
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
    }
}
