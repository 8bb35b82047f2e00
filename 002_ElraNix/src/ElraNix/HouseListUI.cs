/*
 * Binds the generic virtual list to house list data and gives the base class the URL to load from;
 * Awake exposes the latest instance through a static field.
 */
using BestHTTP;
using LitJson;
using MaterialUI;
using ElraNix.DataNotConfuser;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ElraNix
{
    // 注意，HouseListData 这个是基类，单单这里定义成 HouseListData  是无法成功的
    public class HouseListUI : VirtualListUI<HouseListData>
    {
        //主要是来驱动整个小面积的操作的，其他的操作交给Manager控制。
        public static HouseListUI instance;

        public void Awake()
        {
            instance = this;
        }

        public override string getLoadUrl()
        {
            return UrlManager.GetHouseListUrl();
        }
    }
}
