/*
 * A virtual list of house list data that sets itself as the static instance before running the
 * base Awake, and loads from the design list URL.
 */
using UnityEngine;
using BestHTTP;
using LitJson;
using ElraNix.DataNotConfuser;
using MaterialUI;

namespace ElraNix
{
    public class DesignListUI2 : VirtualListUI2<HouseListData>
    {
        public static DesignListUI2 instance;

        public void Awake()
        {
            instance = this;
            base.Awake();
        }

        public override string getLoadUrl()
        {
            return UrlManager.GetDesignListUrl();
        }
    }
}
