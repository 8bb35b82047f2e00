/*
 * Makes a keyword label clickable: Start adds a Button to this object, and a click passes the
 * label's current text to mHouseSearchUI.ChangeSearchKeyword.
 */
using UnityEngine;
using ElraNix;
using UnityEngine.UI;
/// <summary>
/// 规定热门关键字上面文件的类
/// </summary>
public class HotKeywordText : MonoBehaviour {
	[SerializeField] HouseSearchUIManager mHouseSearchUI;//家居搜索UI
	private Text mText;//文本
	private Button mButton;//按钮
	void Start(){
		mText = GetComponent<Text>();
		mButton = this.gameObject.AddComponent<Button> ();
		mButton.onClick.AddListener (OnClickSearch);
	}
	/// <summary>
	/// 响应App上面搜索
	/// </summary>
	void OnClickSearch(){
		mHouseSearchUI.ChangeSearchKeyword (mText.text);
	}
}
