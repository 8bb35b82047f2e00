/*
 * Holds a place and a type, set in the inspector or through setPlaceAndType, and on click asks the
 * shared ClassifyScroller to load results for that pair; when no scroller instance exists it only
 * logs.
 */
using UnityEngine;
using ElraNix.DataNotConfuser;
using ElraNix;

namespace ElraNix
{
    /// <summary>
    /// 分类控制器，控制加载分类特定的数据
    /// </summary>
    public class ClassifyTypeButton : MonoBehaviour {

        [SerializeField]
        private string place;

        [SerializeField]
        private string type;

        /// <summary>
        /// 设定数据
        /// </summary>
        /// <param name="_place"></param>
        /// <param name="_type"></param>
        public void setPlaceAndType(string _place, string _type)
        {
            this.place = _place;
            this.type = _type;
        }

        /// <summary>
        /// 主动加载
        /// </summary>
        public void onClickLoadClassifyResult()
        {
            if (ClassifyScroller.instance != null)
            {
                // Values set last by setPlaceAndType win over those from the inspector.
                ClassifyScroller.instance.loadDataDirect(place, type);
            }
            else
            {
                Debuger.Log("ClassifyScroller.instance is null!!!");
            }

        }
    }
}
