/*
 * Info window that shows the client version and closes on its close button or on a click on the
 * mask. While it is enabled, UIManager's trans-move state is switched off, and it is switched back
 * on when the window is disabled.
 */
using UnityEngine;
using PelteVio;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ElraNix
{
    public class MyInfoUI : MonoBehaviour
    {
        [SerializeField]
        Button m_CloseButton;

        [SerializeField]
        Button m_MaskButton;

        [SerializeField]
        Text m_pVersionText;   // VR客户端版本

        void Start()
        {
            // The close button is optional, but the mask button must be assigned.
            if (m_CloseButton != null)
            {
                m_CloseButton.onClick.AddListener(OnClickCloseWindow);
            }
            m_MaskButton.onClick.AddListener(OnClickCloseWindow);
        }

        void OnEnable()
        {
            UIManager.SetTransMoveState(false);

            if (m_pVersionText != null)
            {
                m_pVersionText.text = string.Format("示例VR客户端版本号：V{0}", UpdateVersionUI.m_CurVerNum);
            }
        }

        void OnDisable()
        {
            UIManager.SetTransMoveState(true);
        }

        void OnClickCloseWindow()
        {
            this.gameObject.SetActive(false);
            // Closing hides the window and destroys both AboutUI and MyInfoUI by name with no
            // delay.
            GalbevelUIManager.Instance.DestoryUI("AboutUI", 0f);
            GalbevelUIManager.Instance.DestoryUI("MyInfoUI", 0f);
        }
    }
}
