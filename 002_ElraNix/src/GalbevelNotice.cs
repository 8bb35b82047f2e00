/*
 * Shows a text notice by loading the NoticePrefab UI under a given parent and asking
 * GalbevelUIManager to destroy it after a given time.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 提示性的文字显示
/// 在界面显示指定时间后自动消失
/// </summary>
public class GalbevelNotice : MonoBehaviour
{
    [SerializeField]
    private Text m_pNoticeText;

    public void SetNoticesText(string _notice_str)
    {
        m_pNoticeText.text = _notice_str;
    }

    public static void DisplayNotices(string _str, Transform _parent, float _time)
    {
        // Nothing appears unless both manager instances exist. If the loaded prefab lacks a
        // GalbevelNotice component, it is hidden and no destroy is scheduled.
        if (PelteVio.GalbevelUIManager.Instance != null && ElraNix.UIManager.instance != null)
        {
            GameObject _item = PelteVio.GalbevelUIManager.Instance.LoadUI("NoticePrefab", _parent);

            _item.SetActive(true);
            GalbevelNotice _notice = _item.GetComponent<GalbevelNotice>();
            if (_notice == null)
            {
                _item.SetActive(false);
                return;
            }
            _notice.SetNoticesText(_str);

            PelteVio.GalbevelUIManager.Instance.DestoryUI("NoticePrefab", _time);
        }
    }
}
