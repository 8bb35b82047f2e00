using UnityEngine;
using UnityEngine.UI;

namespace UIMange.Guide
{
    public class UIGuide_HandPrompt : MonoBehaviour
    {
        public Text u_txtLog;
        public bool show
        {
            get
            {
                return gameObject.activeInHierarchy;
            }
            // Showing or hiding toggles the whole prompt object.
            set
            {
                gameObject.SetActive(value);
            }
        }

        public string log
        {
            set
            {
                // Setting the text always shows the prompt as well.
                show = true;
                u_txtLog.text = value;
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
