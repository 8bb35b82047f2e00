/*
 * Second paged work list with the same selection and deletion flow as WorkListUI, but without
 * search filters or its own loading methods. setUIData renders a WorkListData into a fixed pool of
 * rows and the pager; a null payload hides every row but leaves the pager as it is. Deleting moves
 * the selected rows to the end of the grid and the pool, sends their ids comma-joined through
 * RemovePersonVirtual, then calls loadData for the current page. Ids are read from
 * BriefMyDesignInfoView rows, while selection state is set through BriefWorkInfoView.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using iBoxDB.LocalServer;
using ElraNix.DataNotConfuser;
using ElraNix.UI;
using BestHTTP;
using LitJson;

namespace ElraNix
{
    public class WorkListUI2 : UIInterface
    {
        /// <summary>
        /// Overwritten by each Awake, so it refers to the last instance awakened.
        /// </summary>
        public static WorkListUI2 instance;
        /// <summary>
        /// Row pool whose order matches the grid; rows past the page's entries are hidden.
        /// </summary>
        [SerializeField]
        private List<UIInterface> uis;
        [SerializeField]
        private List<GameObject> selectedGameObjects;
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
        /// Works per page, used here only as the divisor for the page count; a value set in the
        /// inspector overrides 20.
        /// </summary>
        [SerializeField]
        private int page_num = 20;
        private DataNotConfuser.LoadingState loadingState;

        private int currentPage;

        [SerializeField]
        private string search_name;
        [SerializeField]
        private string search_style;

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

        /// <summary>
        /// Only WorkListData is rendered; any other non-null payload is ignored.
        /// </summary>
        public override void setUIData(UIData _data)
        {
            if (_data == null)
            {
                for (int i = 0, count = uis.Count; i < count; i++)
                {
                    uis[i].gameObject.SetActive(false);
                }
            }
            else if (_data is WorkListData)
            {
                SetWorkListData(_data as WorkListData);
            }
        }

        private void SetWorkListData(WorkListData _data)
        {
            // The entry count is clamped to the pool size, so any extra entries are dropped.
            int count = _data.data.list.Count;
            if (count > uis.Count)
            {
                count = uis.Count;
            }
            for (int i = 0; i < count; i++)
            {
                uis[i].setUIData(_data.data.list[i]);
            }
            if (count < uis.Count)
            {
                for (int i = count, max = uis.Count; i < max; i++)
                {
                    uis[i].gameObject.SetActive(false);
                }
            }

            try
            {
                // A null or non-numeric count throws and is only logged, and the scroll reset
                // still runs; a zero total returns early and skips it.
                int total_num = int.Parse(_data.data.count);
                if (total_num == 0)
                {
                    return;
                }
                // Ceiling division: 41 works at 20 per page gives 3 pages; here the pager receives
                // only the total.
                int page_zongshu = total_num / page_num;
                if (total_num % page_num != 0)
                {
                    page_zongshu++;
                }
                Debuger.Log("_total_page :" + page_zongshu);
                m_UITurnPage.Init(page_zongshu);
            }
            catch (Exception e)
            {
                Debuger.LogError(e.ToString());
            }


            // 1 is the top of the scroll range.
            m_ScrollRect.verticalNormalizedPosition = 1;

        }
        /// <summary>
        /// 展示选中按钮
        /// </summary>
        public void displaySelectedMarks(bool _isdisplay)
        {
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
            // Listeners are appended, so a second call duplicates them; cancel hides the marks and
            // then clears the selection.
            selectedButton.onClick.AddListener(displaySelectedMarks);
            cancelButton.onClick.AddListener(unDisplaySelectedMarks);
            cancelButton.onClick.AddListener(unSelectedMarks);
            deleteButton.onClick.AddListener(removeSelectedGameObjectFromList);
            selectAllButton.onClick.AddListener(selectedAllGameObjects);
        }
        public void addToSelectedGameObjects(GameObject _obj)
        {
            if (selectedGameObjects == null)
            {
                selectedGameObjects = new List<GameObject>();
            }
            // An object already in the list is ignored.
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
            // The backward loop lets RemoveAt(i) leave unvisited entries in place; each row passes
            // through this object to become the grid's last child and is moved to the end of uis
            // to match.
            for (int i = count - 1; i >= 0; i--)
            {
                selectedGameObjects[i].SetActive(false);
                selectedGameObjects[i].transform.parent = this.gameObject.transform;
                selectedGameObjects[i].transform.parent = gameObjectsGrid.transform;
                selectedGameObjects[i].SetActive(true);
                UIInterface _obj = selectedGameObjects[i].GetComponent<UIInterface>();
                // The id sent for deletion is house_id, read through BriefMyDesignInfoView.
                ids.Add((_obj as BriefMyDesignInfoView).basedata.house_id);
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
            // Comma-joins the ids, so [a, b] becomes "a,b"; the list is never empty because the
            // caller returns early when nothing is selected.
            string ids = _list[0];
            for (int i = 1; i < count; i++)
            {
                ids += "," + _list[i];
            }
            // The page reload waits for the delete coroutine to finish.
            yield return StartCoroutine(APIConnection.instance.RemovePersonVirtual(ids));
            loadData(currentPage);
            yield return null;
        }

        /// <summary>
        /// Compares against the shown rows and selects only those; hidden rows stay unselected.
        /// </summary>
        private void selectedAllGameObjects()
        {
            int count = uis.Count;
            if (selectedGameObjects == null)
            {
                selectedGameObjects = new List<GameObject>();
            }
            if (uis.FindAll(ui => ui.gameObject.activeSelf).Count == selectedGameObjects.Count)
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
        /// Clears the selected state on every pooled row, hidden ones included.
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
    }
}
