using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ElraNix.DataNotConfuser;

namespace ElraNix
{
    /// <summary>
    /// My design list U.
    /// </summary>
    public class MyWorkListUI2 : VirtualListUI2<HouseListData>
    {
        /// <summary>
        /// Set in Awake, so it holds the most recently awakened instance; other screens reach this
        /// list through it.
        /// </summary>
        public static MyWorkListUI2 instance;

        /// <summary>
        /// 肯定执行的部分，不经任何检查与判断
        /// </summary>
        public void Awake()
        {
            instance = this;
            base.Awake();
        }

        /// <summary>
        /// Joins the ids into one comma-separated string, e.g. ["7","9","12"] gives "7,9,12"; the
        /// list must hold at least one id or _list[0] throws.
        /// </summary>
        public override IEnumerator RemoveAndRefresh(List<string> _list)
        {
            Debuger.Log("MyWorkListUI RemoveAndRefresh");
            int count = _list.Count;
            string ids = _list[0];
            for (int i = 1; i < count; ++i)
            {
                ids += ("," + _list[i]);
            }
            yield return StartCoroutine(APIConnection.instance.RemoveWorkFromWorkList(ids));
            loadData(currentPage);
            yield return null;
        }

        /// <summary>
        /// Single removal uses the same server call as bulk removal, then reloads the current page.
        /// </summary>
        public IEnumerator RemoveSingleWorkAndRefreshThread(string _work_id)
        {
            yield return StartCoroutine(APIConnection.instance.RemoveWorkFromWorkList(_work_id));
            loadData(currentPage);
            yield return null;
        }

        public void RemoveSingleWorkAndRefresh(string _removeWorkId)
        {
            StartCoroutine(RemoveSingleWorkAndRefreshThread(_removeWorkId));
        }

        public override string getLoadUrl()
        {
            return UrlManager.GetMyWorkListUrl();
        }
    }
}
