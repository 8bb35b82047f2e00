/*
 * Slim list of the user's designs built on VirtualListUI<HouseListData>, whose load address comes
 * from getLoadUrl. Awake stores this component in the static instance field. RemoveAndRefresh
 * deletes designs by id and reloads the current page.
 */
using ElraNix.DataNotConfuser;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BestHTTP;
using LitJson;
using MaterialUI;
using PelteVio;
using UnityEngine.Events;

namespace ElraNix
{
    /// <summary>
    /// 精简版我的设计的列表页面, 使用虚拟列表
    /// </summary>
    public class MyDesignListUI : VirtualListUI<HouseListData>
    {
        public static MyDesignListUI instance;

        public void Awake()
        {
            instance = this;
        }

        public void Start()
        {

        }

        public override IEnumerator RemoveAndRefresh(List<string> _list)
        {
            Debuger.Log("MyDesignListUI RemoveAndRefresh");
            int count = _list.Count;
            // Needs at least one id, since _list[0] throws on an empty list; ids are joined with
            // commas, so [a, b, c] becomes "a,b,c".
            string ids = _list[0];
            for (int i = 1; i < count; i++)
            {
                ids = ids + "," + _list[i];
            }

            yield return StartCoroutine(APIConnection.instance.RemovePersonVirtual(ids));
            loadData(currentPage);
            yield return null;
        }

        public override string getLoadUrl()
        {
            return UrlManager.GetMyDesignListURL();
        }

    }
}
