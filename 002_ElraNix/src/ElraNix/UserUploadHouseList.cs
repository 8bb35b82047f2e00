using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ElraNix.DataNotConfuser;

namespace ElraNix
{
    /// <summary>
    /// 我上传的户型列表: paging and loading come from VirtualListUI2, this class supplies the URL
    /// and deletes through the upload list's own delete call.
    /// </summary>
    public class UserUploadHouseList : VirtualListUI2<HouseListData>
    {
        /// <summary>
        /// Set in Awake, so it holds the most recently awakened instance.
        /// </summary>
        public static UserUploadHouseList instance;

        /// <summary>
        /// 肯定执行的部分，不经任何检查与判断
        /// </summary>
        public new void Awake()
        {
            base.Awake();
            instance = this;
        }

        public override string getLoadUrl()
        {
            return UrlManager.GetUserUploadHouseList();
        }

        /// <summary>
        /// Deletes the selected uploads one id at a time, then reloads the current page.
        /// </summary>
        public override IEnumerator RemoveAndRefresh(List<string> _list)
        {
            Debuger.Log("UserUploadHouseList RemoveAndRefresh");
            int count = _list.Count;
            for (int i = 0; i < count; i++)
            {
                yield return StartCoroutine(APIConnection.instance.RemoveHouseFromUploadList(_list[i]));
            }
            loadData(currentPage);
            yield return null;
        }
    }
}
