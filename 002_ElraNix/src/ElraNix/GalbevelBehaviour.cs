/*
 * Base for components that bind UI data to an object; both virtual methods do nothing unless
 * overridden.
 */
using UnityEngine;

namespace ElraNix
{
    /// <summary>
    /// 所有数据绑定类的基类，都当在Game物体上。
    /// </summary>
    public class GalbevelBehaviour : MonoBehaviour
    {
        public virtual void setData(DataNotConfuser.UIData _data)
        {
        }

        public virtual void getData()
        {
        }
    }
}
