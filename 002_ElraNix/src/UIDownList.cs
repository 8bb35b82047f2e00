/*
 * Drop-down: the target button opens the option panel, and a static instance lets each option
 * close it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDownList : MonoBehaviour {

	public static UIDownList instance;

	public Text  target_text;

	public Button target_btn;

    public GameObject button_panel;

	void Awake()
	{
	 instance = this;
	}

	/// <summary>
	/// Each time the object is enabled, the label resets to its fixed default and the panel closes.
	/// </summary>
	void OnEnable()
	{
		target_text.text = "简约风格";

		button_panel.SetActive (false);
	}

	void Start () {
		target_btn.onClick.AddListener (target_btnClick);
	}

    private void target_btnClick()
    {
        button_panel.SetActive(true);
    }
}
