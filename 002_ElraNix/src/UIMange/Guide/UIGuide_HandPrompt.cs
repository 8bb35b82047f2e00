/*
 * Shows a hint next to a controller button: the object hides itself on Awake and show toggles it.
 * Setting log shows it and writes the same text to whichever of the two Text fields are assigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UIMange.Guide
{
    /// <summary>
    /// Text hint next to a controller button. It starts hidden; setting log shows it with the text.
    /// </summary>
    public class UIGuide_HandPrompt : MonoBehaviour
    {
        public Text u_txtLog;

        [SerializeField]
        Text m_pTextLog;

        void Awake()
        {
            gameObject.SetActive(false);
        }

        public bool show
        {
            get
            {
                // activeInHierarchy is false while any parent is inactive, so show can read false
                // right after being set to true.
                return gameObject.activeInHierarchy;
            }
            set
            {
                gameObject.SetActive(value);
            }
        }

        /// <summary>
        /// Write-only: the text is not stored, so it cannot be read back.
        /// </summary>
        public string log
        {
            set
            {
                show = true;
                if (u_txtLog != null)
                {
                    u_txtLog.text = value;
                }
                if (m_pTextLog != null)
                {
                    m_pTextLog.text = value;
                }
            }
        }
        void Start()
        {

        }

        void Update()
        {

        }
    }
}
