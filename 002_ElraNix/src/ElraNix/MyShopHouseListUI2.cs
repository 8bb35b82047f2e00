using UnityEngine;
using ElraNix.DataNotConfuser;

namespace ElraNix
{
    /// <summary>
    /// My shopping design list U.
    /// </summary>
    public class MyShopHouseListUI2 : VirtualListUI2<HouseListData>
    {
        /// <summary>
        /// Set in Awake; loading and paging come from VirtualListUI2, this class only supplies the
        /// purchase list URL.
        /// </summary>
        public static MyShopHouseListUI2 instance;

        /// <summary>
        /// 肯定执行的部分，不经任何检查与判断
        /// </summary>
        public void Awake()
        {
            instance = this;
            base.Awake();
        }

        /// <summary>
        /// The base list posts to this URL for every page.
        /// </summary>
        public override string getLoadUrl()
        {
            return UrlManager.GetDesignBuyListUrl();
        }
    }
}
