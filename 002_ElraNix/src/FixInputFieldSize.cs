using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fix content size fitter bug.
/// 目前只有内容框的字符数量大于 Text控件可显示内容的时候 才能正确地设置字符个数的大小 来限制Text控件中显示的内容
/// </summary>
public class FixInputFieldSize : MonoBehaviour {

	[SerializeField]
	InputField m_InputField;

	[SerializeField]
	Text m_Text;

	[SerializeField]
	int gap;

	CharacterInfo characterInfo;

	float textwidth;

	// Use this for initialization
	void Start () {
		textwidth = m_Text.rectTransform().rect.width;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Raises the value change event.
	/// </summary>
	public void OnValueChange()
	{
		// Measures the shown text at its preferred width to compare with the text box width read
		// at start.
		TextGenerationSettings settings = m_Text.GetGenerationSettings(Vector2.zero);
		string text = m_Text.text;
		TextGenerator generator = new TextGenerator();
		float width = generator.GetPreferredWidth(text, settings);
		// Once the text nears the box edge, the limit freezes at the current length so no more
		// characters fit; below it a limit of 0 lifts the cap.
		if (width >  textwidth - gap) {
			int characterCount = m_Text.text.Length;
			m_InputField.characterLimit = characterCount;
		} else {
			m_InputField.characterLimit = 0;
		}
	}
}
