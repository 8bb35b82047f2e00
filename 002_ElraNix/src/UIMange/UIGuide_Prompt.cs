/*
 * Top-left prompt text that hides itself after a while. Awake registers the instance and hides the
 * object. Each enable records the time, and Update hides it once more than 10 seconds have passed.
 * show sets and reads the active state, and log only writes the text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UIMange
{
    namespace Guide
    {
        /// <summary>
        /// 左上角提示
        /// </summary>
        public class UIGuide_Prompt : MonoBehaviour
        {
            public static UIGuide_Prompt instance;

            public Text u_txtPrompt;

            //打开时时间
            float m_fStartTime;

            void Awake()
            {
                instance = this;
                gameObject.SetActive(false);
            }
            void OnEnable()
            {
                // Every enable restarts the clock, so each showing gets the full 10 seconds.
                m_fStartTime = Time.time;
            }
            void Update()
            {
                // E.g. shown at 3 s, it hides once Time.time passes 13 s, unless UIGuide_Manage
                // closes it sooner.
                if (Time.time - m_fStartTime > 10)
                {
                    gameObject.SetActive(false);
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
            public string log
            {
                set
                {
                    u_txtPrompt.text = value;
                }
            }
        }
    }
}
