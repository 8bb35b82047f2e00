/*
 * Makes a group of save-image option buttons behave like radio buttons. A static field holds the
 * one selected option, and selecting another recolors the old one to the unselected color before
 * taking over.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraNix {
public class SelectedSaveImageType : MonoBehaviour {
	[SerializeField]
	private Outline m_Outline;
	[SerializeField]
	private Text m_ResolutionText;
	[SerializeField]
	private Text m_PayTypeText;
	[SerializeField]
	private Color m_UnSelectedColor;
	[SerializeField]
	private Color m_SelectedColor;
	[SerializeField]
	private Button m_ThisButton;

	public Vector2 m_ResolutionSize = new Vector2 (800, 600);
	public SaveImageType m_SaveImageType;

	public static SelectedSaveImageType m_SelectedSaveImageType = null;

	void Start () {
		m_ThisButton.onClick.AddListener (OnClickThisButton);
	}

	private void OnClickThisButton()
	{
		SetSelectedState (true);
	}

	public void SetSelectedState(bool _isSelected)
	{
		// Reselecting the current option returns early. The false path never touches the static
		// field, so the recursive deselect cannot loop, and only ReleaseSelected clears it.
		if (this == m_SelectedSaveImageType && _isSelected)
			return;
		if (_isSelected) {
			if (m_SelectedSaveImageType != null) {
				m_SelectedSaveImageType.SetSelectedState (false);
			}
			m_SelectedSaveImageType = this;
			m_Outline.effectColor = m_SelectedColor;
			m_ResolutionText.color = m_SelectedColor;
			m_PayTypeText.color = m_SelectedColor;
		}
		else
		{
			m_Outline.effectColor = m_UnSelectedColor;
			m_ResolutionText.color = m_UnSelectedColor;
			m_PayTypeText.color = m_UnSelectedColor;
		}
	}

	public static void ReleaseSelected()
	{
		if (m_SelectedSaveImageType != null) {
			m_SelectedSaveImageType.SetSelectedState (false);
			m_SelectedSaveImageType = null;
		}
	}
}
}
