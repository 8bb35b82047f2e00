/*
 * A place button that fills and shows the shared second-level panel. It passes its own item names
 * and place name to SecondlClassifyDisplayManager.instance, then plays the panel tween backwards
 * to show it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

namespace ElraNix
{
    public class OpenSecondClassifyButton : MonoBehaviour
    {
        public List<string> classify_item_name_list;
        public Button btn;
        public string placeName;
        // Use this for initialization
        public void Awake()
        {
            Debuger.Log("OpenSecondClassifyButton.Awake()");
            // Runs once at Awake with the serialized placeName, before Start reads the name from
            // the label; if the manager's Awake has not run yet, instance may be null and nothing
            // happens.
            openSecondClassifyButton();
        }

        void Start()
        {
            if (btn == null)
            {
                // Falls back to a Button on this object; without one, no click handler is added.
                btn = GetComponent<Button>();
            }
            if (btn != null)
            {
                btn.onClick.AddListener(openSecondClassifyButton);
            }

            getPlaceNameFromButtonText();
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void openSecondClassifyButton()
        {

            if (SecondlClassifyDisplayManager.instance != null)
            {
                SecondlClassifyDisplayManager.instance.setClassifyData(this);
                //Display
                SecondlClassifyDisplayManager.instance.ClassifyObj.GetComponent<DG.Tweening.DOTweenAnimation>().DOPlayBackwards();
            }


        }

        public void getPlaceNameFromButtonText()
        {
            Text btnText = this.GetComponentInChildren<Text>();
            if (btnText != null)
            {
                placeName = btnText.text.Trim();
            }
        }

    }

}
