/*
 * Drives a progress panel through a static instance that Awake sets, so the last instance to wake
 * is the one other code reaches. Activating the panel switches UIManager's transition movement off
 * in OnEnable, and deactivating it turns that movement back on in OnDisable, so ShowProgress and
 * HideProgress also gate that movement.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraNix
{
    public class GalbevelProgressIndicator : MonoBehaviour
    {
        //单例模式
        public static GalbevelProgressIndicator instance;
        public MaterialUI.LinearProgressIndicator m_LinearProgressIndicator;

        [SerializeField]
        private Image m_ProgressImage;
        [SerializeField]
        private Text m_ProgressText;
        [SerializeField]
        private GameObject m_CircleProgressBar;

        void Awake()
        {
            instance = this;
        }

        void OnEnable()
        {
            UIManager.SetTransMoveState(false);
        }

        void OnDisable()
        {
            UIManager.SetTransMoveState(true);
        }
        /// <summary>
        /// Show progress.
        /// </summary>
        public void ShowProgress()
        {
            // Reset before the panel is shown, so a value left from an earlier run is not seen.
            SetCircleProgressValue(0.0f);
            m_CircleProgressBar.SetActive(true);
            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// 展示进度条
        /// </summary>
        /// <param name="_value"> 以百分比的形式出现 </param>
        public void SetProgress(float _value)
        {
            SetCircleProgressValue(_value);
        }

        public void HideProgress()
        {

            m_CircleProgressBar.SetActive(false);
            SetCircleProgressValue(0.0f);
            this.gameObject.SetActive(false);
        }

        void SetCircleProgressValue(float _value)
        {
            // Takes a fraction from 0 to 1: 0.456 fills the image to 45.6% and, because the cast
            // truncates, shows "45%".
            m_ProgressImage.fillAmount = _value;

            m_ProgressText.text = (int)(100.0f * _value) + "%";
        }
    }
}
