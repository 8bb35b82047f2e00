/*
 * Shows a paged list of the user's designs in a fixed pool of UIInterface views and supports
 * deleting several at once. loadData stops any running coroutine, remembers the page and posts the
 * query. A 1001 reply fills the first views, hides the rest and sets up the page turner, while
 * 1002 hides everything. Item views report selection through addToSelectedGameObjects and
 * removeFromSelectedGameObjects. Delete moves the selected views to the end of the pool, sends
 * their house ids for removal and reloads the same page.
 */
using UnityEngine;
using System.Collections;
using ElraNix.DataNotConfuser;
using System;
using BestHTTP;
using LitJson;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using MaterialUI;

namespace ElraNix
{
    public class MyDesignListUI3 : UIInterface
    {
        public static MyDesignListUI3 instance;

        [SerializeField]
        private List<UIInterface> uis;

        [SerializeField]
        private List<GameObject> selectedGameObjects;

        [SerializeField]
        private ElraNix.UI.UITurnPage m_UITurnPage;

        [SerializeField]
        private ScrollRect m_ScrollRect;

        LoadingState loadingState;
        /// <summary>
        /// Page last requested by loadData; the delete refresh reloads it and the page turner is
        /// initialised with it.
        /// </summary>
        int currentPage = 0;

        [SerializeField]
        private string search_name;
        [SerializeField]
        private string search_style;

        [SerializeField]
        private HouseListData houseListData;

        /// <summary>
        /// Page size sent to the server and used to work out the page count; the number of visible
        /// views is capped separately by uis.Count.
        /// </summary>
        [SerializeField]
        private int page_num = 20;

        public Button selectedButton;
        public Button selectAllButton;
        public Button deleteButton;
        public Button cancelButton;

        public GameObject gameObjectsGrid;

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
            // A null value, passed for a 1002 reply, hides every view and the page turner.
            if (_data == null)
            {
                int count = uis.Count;
                for (int i = 0; i < count; i++)
                {
                    uis[i].gameObject.SetActive(false);
                }

                m_UITurnPage.gameObject.SetActive(false);

                return;
            }

            // 设置列表数据
            if (_data is HouseListData)
            {
                setHouseListData(_data as HouseListData);
            }
        }

        private void setHouseListData(HouseListData _data)
        {
            // Shown items are capped at the pool size: with 20 views, 25 items show 20, while 7
            // items fill views 0 to 6 and hide views 7 to 19.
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

            // 关闭其他
            if (count < uis.Count)
            {
                int NotActiveObjCount = uis.Count;
                for (int _nStart = count; _nStart < NotActiveObjCount; _nStart++)
                {
                    uis[_nStart].gameObject.SetActive(false);
                }
            }

            // 设置总页数
            try
            {
                // Pages round up: a count of "45" with page_num 20 gives 45 / 20 = 2, plus 1 for
                // the remainder of 5, so 3 pages. A count of 0 returns before the page turner is
                // shown and before the scroll reset; a non-numeric count is logged and the scroll
                // is still reset.
                int _total_num = int.Parse(_data.data.count);
                if (_total_num == 0)
                    return;
                int _total_page = _total_num / page_num;
                if (_total_num % page_num != 0)
                    _total_page += 1;
                Debuger.Log("_total_page :" + _total_page);
                m_UITurnPage.gameObject.SetActive(true);
                m_UITurnPage.Init(_total_page, currentPage);
            }
            catch (Exception e)
            {
                Debuger.LogError(e.ToString());
            }

            // Scrolls back to the top, where verticalNormalizedPosition is 1.
            m_ScrollRect.verticalNormalizedPosition = 1;
        }

        /// <summary>
        /// Shows or hides the selection mark on every BriefMyDesignInfoView in the pool, hidden
        /// ones included; views of other types are skipped.
        /// </summary>
        public void displaySelectedMarks(bool _isdisplay)
        {
            int count = uis.Count;
            for (int i = 0; i < count; i++)
            {
                if (uis[i] is BriefMyDesignInfoView)
                {
                    (uis[i] as BriefMyDesignInfoView).displaySelectedMark(_isdisplay);
                }
            }
        }

        /// <summary>
        /// Clears the selected state without hiding the marks; cancel uses both this and
        /// unDisplaySelectedMarks.
        /// </summary>
        private void unSelectedMarks()
        {
            int count = uis.Count;
            for (int i = 0; i < count; i++)
            {
                if (uis[i] is BriefMyDesignInfoView)
                {
                    (uis[i] as BriefMyDesignInfoView).setSelectedState(false);
                }
            }
        }

        /// <summary>
        /// These parameterless wrappers exist so they can be added as button listeners.
        /// </summary>
        private void displaySelectedMarks()
        {
            displaySelectedMarks(true);
        }

        private void unDisplaySelectedMarks()
        {
            displaySelectedMarks(false);
        }

        /// <summary>
        /// Called from Start; each further call would add every listener again.
        /// </summary>
        public void addButtonListen()
        {
            // 添加选择事件
            selectedButton.onClick.AddListener(displaySelectedMarks);
            // 取消选择
            cancelButton.onClick.AddListener(unDisplaySelectedMarks);
            // Cancel both hides the marks and clears every view's selection.
            cancelButton.onClick.AddListener(unSelectedMarks);
            // 对选择的物体进行删除
            deleteButton.onClick.AddListener(removeSelectedGameObjectFromList);

            selectAllButton.onClick.AddListener(selectedAllGameObjects);
        }

        /// <summary>
        /// The list is created on first use, and an object already in it is not added again, so
        /// each view appears at most once.
        /// </summary>
        public void addToSelectedGameObjects(GameObject _obj)
        {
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
        /// Does nothing when the list is null or does not contain the object.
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

        public void removeSelectedGameObjectFromList()
        {
            if (selectedGameObjects == null)
            {
                return;
            }

            int _nCount = selectedGameObjects.Count;
            if (_nCount == 0)
            {
                return;
            }

            List<string> selectedIds = new List<string>();
            // Walks backwards so that RemoveAt(i) does not shift entries that have not been
            // visited yet.
            for (int i = _nCount - 1; i >= 0; i--)
            {
                selectedGameObjects[i].SetActive(false);
                // Moving each view away and back places it as the grid's last child, and
                // uis.Remove then Add puts it at the end of the pool, so the remaining views keep
                // their order and the freed ones fill last after the reload.
                selectedGameObjects[i].transform.parent = this.gameObject.transform;
                selectedGameObjects[i].transform.parent = gameObjectsGrid.transform;
                selectedGameObjects[i].SetActive(true);

                UIInterface _obj = selectedGameObjects[i].GetComponent<UIInterface>();
                // Each selected object must carry a BriefMyDesignInfoView, whose house_id is the
                // id sent for removal.
                selectedIds.Add((_obj as BriefMyDesignInfoView).basedata.house_id);
                uis.Remove(_obj);
                uis.Add(_obj);
                selectedGameObjects.RemoveAt(i);
            }

            // selectedIds is not empty here, because an empty selection returned above.
            StartCoroutine(RemoveAndRefresh(selectedIds));
        }

        IEnumerator RemoveAndRefresh(List<string> _list)
        {
            Debuger.Log("RemoveAndRefresh");
            int count = _list.Count;
            // Needs at least one id, since _list[0] throws on an empty list; ["a", "b"] becomes
            // "a,b".
            string ids = _list[0];
            for (int i = 1; i < count; i++)
            {
                ids = ids + "," + _list[i];
            }

            yield return StartCoroutine(APIConnection.instance.RemovePersonVirtual(ids));
            // loadData calls StopAllCoroutines, which also ends this coroutine, so the reload has
            // to be its last real step.
            loadData(currentPage);
            yield return null;
        }

        /// <summary>
        /// 全选
        /// </summary>
        void selectedAllGameObjects()
        {
            // Toggles: if every shown item is selected it clears all, otherwise it selects the shown
            // ones. The views are expected to update selectedGameObjects when their state changes.
            int all = uis.Count;

            if (selectedGameObjects == null)
            {
                selectedGameObjects = new List<GameObject>();
            }

            // Only the counts are compared: with 8 active views and 8 selected entries everything
            // is cleared, while with 5 selected all 8 active views are selected.
            if (uis.FindAll(ui => ui.gameObject.activeSelf).Count == selectedGameObjects.Count)
            {
                for (int i = 0; i < all; i++)
                {
                    uis[i].gameObject.GetComponent<BriefMyDesignInfoView>().setSelectedState(false);
                }
            }
            else
            {
                for (int i = 0; i < all; i++)
                {
                    if (uis[i].gameObject.activeSelf)
                        uis[i].gameObject.GetComponent<BriefMyDesignInfoView>().setSelectedState(true);
                }
            }
        }

        /// <summary>
        /// 全选取消
        /// </summary>
        void unSelectedAllGameObjects()
        {
            // Clears the selected state of every view in the pool, active or not; each view must
            // carry a BriefMyDesignInfoView.
            int all = uis.Count;

            if (selectedGameObjects == null)
            {
                selectedGameObjects = new List<GameObject>();
            }

            for (int i = 0; i < all; i++)
            {
                uis[i].gameObject.GetComponent<BriefMyDesignInfoView>().setSelectedState(false);
            }
        }

        public override void loadData(int _page = 0)
        {
            // Stops any earlier load so that a slower reply for an older page cannot overwrite the
            // one just requested.
            StopAllCoroutines();
            currentPage = _page;
            StartCoroutine(loadDataThread(_page));
        }

        public IEnumerator loadDataThread(int _page)
        {
            HTTPRequest request = new HTTPRequest(new Uri(UrlManager.GetMyDesignListURL()), HTTPMethods.Post);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("page_num", page_num.ToString());
            request.AddField("page", _page.ToString());
            // search_name and search_style come from the serialized fields and are sent as they
            // are.
            request.AddField("search_name", search_name);
            request.AddField("search_style", search_style);
            request.AddField("token", LoginUI.userData.data.token);

            request.Send();
            yield return StartCoroutine(request);
            string result = request.Response != null ? request.Response.DataAsText : null;

            Debuger.Log("resutl =》" + result);
            Debuger.Log("URL: " + UrlManager.GetMyDesignListURL());

            if (result == null)
            {
                yield break;
            }
            
                try
                {
                    PreUIData _predata = JsonMapper.ToObject<PreUIData>(result);
                    if (_predata.code.Equals("1000"))
                    {
                    }
                    else if (_predata.code.Equals("1001"))
                    {
                        houseListData = JsonMapper.ToObject<HouseListData>(result);
                        setUIData(houseListData);
                    }
                    else if (_predata.code.Equals("1002"))
                    {
                        setUIData(null);
                    }
                    else
                    {
                        // Any code other than 1000, 1001 and 1002 is treated as the account having
                        // logged in elsewhere and sends the user back to the login.
                        StaticFunction.ReLogIn("Oops, 帐号在别处登录，请重新登录！");
                    }
                }
                catch (Exception e)
                {
                    Debuger.Log(e.ToString());
                }

            yield return null;
        }
    }
}
