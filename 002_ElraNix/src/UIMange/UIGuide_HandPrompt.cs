using UnityEngine;
using UnityEngine.UI;

namespace UIMange
{
        namespace Guide
    {
        /// <summary>
        /// Text hint next to a controller button. It starts hidden, only shows when show is set
        /// true, and never times itself out.
        /// </summary>
        public class UIGuide_HandPrompt : MonoBehaviour
        {


            [SerializeField]
            Text m_pTextLog;
            void Awake()
            {
                gameObject.SetActive(false);
            }

            /// <summary>
            /// 显示文字
            /// </summary>
            public string log
            {
                set
                {
                    m_pTextLog.text = value;
                }
            }
            /// <summary>
            /// 是否显示
            /// </summary>
            public bool show
            {
                set
                {
                    gameObject.SetActive(value);
                }
                get
                {
                    return gameObject.activeInHierarchy;
                }
            }
        }
    }
}
