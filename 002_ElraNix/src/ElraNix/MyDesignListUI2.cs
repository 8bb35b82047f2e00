/*
 * Lists the user's own designs from the my-design URL and can delete one or several designs, then
 * reload the current page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ElraNix.DataNotConfuser;

namespace ElraNix
{
    public class MyDesignListUI2 : VirtualListUI2<HouseListData>
    {
        public static MyDesignListUI2 instance;

        public void Awake()
        {
            instance = this;
            base.Awake();
        }

        // Use this for initialization
        public void Start()
        {

        }

        /// <summary>
        /// Joins the ids with commas, so [a, b, c] becomes a,b,c. The list must hold at least one
        /// id, since _list[0] is read first. The reload of currentPage waits until the remove
        /// request coroutine has finished.
        /// </summary>
        public override IEnumerator RemoveAndRefresh(List<string> _list)
        {
            Debuger.Log("MyDesignListUI RemoveAndRefresh");
            int count = _list.Count;
            string ids = _list[0];
            for (int i = 1; i < count; ++i)
            {
                ids += "," +_list[i];
            }
            yield return StartCoroutine(APIConnection.instance.RemovePersonVirtual(ids));
            loadData(currentPage);
            yield return null;
        }

        public IEnumerator RemoveSingleDesignAndRefreshThread(string _design_id)
        {
            yield return StartCoroutine(APIConnection.instance.RemovePersonVirtual(_design_id));
            loadData(currentPage);
            yield return null;
        }

        public void RemoveSingleDesignAndRefresh(string _removeDesignId)
        {
            // Runs as a coroutine on this component, so the removal and reload stop if its object
            // is deactivated.
            StartCoroutine(RemoveSingleDesignAndRefreshThread(_removeDesignId));
        }

        public override string getLoadUrl()
        {
            return UrlManager.GetMyDesignListURL();
        }
    }
}
