/*
 * A two-button dialog whose confirm and cancel buttons run actions supplied by the caller through
 * SetDialogInfo. Confirm also destroys the dialog through the UI manager.
 */
using UnityEngine;
using UnityEngine.UI;
using MaterialUI;

public class TwoCallBacksDialog : MonoBehaviour
{
    public System.Action m_OnAffirmativeButtonClicked = null;
    public System.Action m_OnCancalButtonClicked = null;

    [SerializeField]
    private Button m_pConffirmButton;

    [SerializeField]
    private Button m_pCancelButton;

    [SerializeField]
    private Text m_pAlertMsgText;


    public void SetDialogInfo(string _alertMsg, System.Action _confirmAction,System.Action _cancelAction)
    {
        m_pAlertMsgText.text = _alertMsg;

        m_OnAffirmativeButtonClicked = _confirmAction;
        m_OnCancalButtonClicked = _cancelAction;

        // Removing the old listeners first keeps a reused dialog from running handlers left over
        // from an earlier setup.
        m_pConffirmButton.onClick.RemoveAllListeners();
        m_pConffirmButton.onClick.AddListener(OnAffirmativeButtonClicked);

        m_pCancelButton.onClick.RemoveAllListeners();
        m_pCancelButton.onClick.AddListener(OnDismissiveButtonClicked);
    }

    public void OnAffirmativeButtonClicked()
    {
        if (m_OnAffirmativeButtonClicked != null)
        {
            m_OnAffirmativeButtonClicked.InvokeIfNotNull();
        }

        PelteVio.GalbevelUIManager.Instance.DestoryUI("TwoCallBackDialog");
    }

    public void OnDismissiveButtonClicked()
    {
        // Only runs the cancel action; this handler does not destroy the dialog.
        if (null != m_OnCancalButtonClicked)
        {
            m_OnCancalButtonClicked.InvokeIfNotNull();
        }
    }
}
