/*
 * Turns a Text into a clickable recent search. Start adds a Button, and a click splits the text on
 * '/' and passes the parts to ChangeSearchKeyword.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecentSearchKeyWord : MonoBehaviour
{
    [SerializeField]
    private ElraNix.HouseSearchUIManager mHouseSearchUI;

    private Text mText;

    private Button mButton;

    // Use this for initialization
    void Start()
    {
        mText = GetComponent<Text>();

        mButton = gameObject.AddComponent<Button>();

        mButton.onClick.AddListener(OnClickSearch);
    }

    void OnClickSearch()
    {
        string text=mText.text;
        string[] keywords=  text.Split('/');
        // Example: "a/b/c" passes "a" and "b", and extra parts are ignored. Text without a slash
        // splits into a single element, so its second keyword is empty.
        if (keywords.Length >= 2)
        {
            mHouseSearchUI.ChangeSearchKeyword(keywords[0], keywords[1]);
        }
        else if(keywords.Length==1)
        {
            mHouseSearchUI.ChangeSearchKeyword(keywords[0], string.Empty);
        }
    }
}
