/*
 * One drop-down option. Clicking it copies its label into the shared UIDownList's target text and
 * closes the option panel, so UIDownList.instance must already be set.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDownBtn : MonoBehaviour
{
    public Button btnlist;
    public Text textlist;
	void Start()
	{
        btnlist.onClick.AddListener(new UnityEngine.Events.UnityAction(listBtnclick));
	}

    void Update()
    {
        
    }
    public void listBtnclick()
    {
        
		UIDownList.instance.target_text.text = textlist.text;
		UIDownList.instance.button_panel.SetActive (false);
        
    }
}
