/*
 * Owns the second-level panel. Awake publishes this instance through a static field,
 * setClassifyData relabels and rebinds the panel's buttons from an OpenSecondClassifyButton, and
 * the back button hides the panel by playing its tween forward.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

namespace ElraNix
{
    public class SecondlClassifyDisplayManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so the last manager to wake is the one other code reaches.
        /// </summary>
        public static SecondlClassifyDisplayManager instance;
        [SerializeField]
        private string searchPlace = "客厅";
        private string searchType = "沙发";
        [SerializeField]
        private List<Button> second_classify_btn_list;

        public Button back_button;

        public GameObject ClassifyObj;

        public void Awake()
        {
            instance = this;
        }
        // Use this for initialization
        void Start()
        {
            back_button.onClick.AddListener(backButtonCloseWindow);
        }

        // Update is called once per frame
        void Update()
        {

        }



        public void setClassifyData(OpenSecondClassifyButton _open)
        {
            int _nameCount = _open.classify_item_name_list.Count;
            int _buttonCount = second_classify_btn_list.Count;

            // Buttons are filled from the name list in order and the rest are cleared: 3 names and
            // 5 buttons label buttons 0 to 2 and blank 3 and 4. Names beyond the button count are
            // ignored.
            for (int i = 0; i < _buttonCount; ++i)
            {
                if (i < _nameCount)
                {
                    setButtonTextAndListen(_open.placeName, _open.classify_item_name_list[i], second_classify_btn_list[i]);
                }
                else
                {
                    setButtonTextAndListen(_open.placeName, null, second_classify_btn_list[i]);
                }

            }

        }


        private void setButtonTextAndListen(string _place, string _type, Button _btn)
        {

            Text _btnText = _btn.GetComponentInChildren<Text>();

            // A button without a child Text is skipped entirely and keeps its old listeners.
            if (_btnText != null)
            {
                if (_type != null)
                {

                    _btnText.text = _type;

                    ClassifyTypeButton _btnClassify = _btn.gameObject.GetComponent<ClassifyTypeButton>();
                    if (_btnClassify == null)
                    {
                        _btnClassify = _btn.gameObject.AddComponent<ClassifyTypeButton>();
                    }
                    _btnClassify.setPlaceAndType(_place, _type);
                    // Removing first keeps repeated fills from adding the same handler twice.
                    _btn.onClick.RemoveListener(_btnClassify.onClickLoadClassifyResult);
                    _btn.onClick.AddListener(_btnClassify.onClickLoadClassifyResult);
                }
                else
                {
                    _btnText.text = string.Empty;
                    // Clears every listener added in code on that button, not just the classify
                    // handler.
                    _btn.onClick.RemoveAllListeners();
                }

            }
        }



        public void backButtonCloseWindow()
        {
            ClassifyObj.GetComponent<DG.Tweening.DOTweenAnimation>().DOPlayForward();
        }


    }
}
