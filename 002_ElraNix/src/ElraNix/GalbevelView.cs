using UnityEngine;
using ElraNix.DataNotConfuser;

namespace ElraNix
{
    /// <summary>
    /// Base of the views that show one UIData; container views such as DoubleDataView and
    /// SomeDataView hand each item of their data on to child GalbevelViews.
    /// </summary>
    public class GalbevelView : MonoBehaviour
    {
        /// <summary>
        /// 设置显示的数据; the base shows nothing, each view overrides it for the data it shows.
        /// </summary>
        public virtual void SetData(UIData _data)
        {
            Debuger.LogError("GalbevelView.SetData Not Implemented! " + gameObject.name);
        }
    }
}
