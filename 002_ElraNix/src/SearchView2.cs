using ElraNix;
using UnityEngine;
using UnityEngine.UI;

public class SearchView2 : MonoBehaviour
{
    public static SearchView2 instance = null;

    public Text m_Text;

    public InputField m_InputField;
    void Start()
    {
        instance = this;
    }

    public void DoSearch()
    {
        // Setting the name and loading page 0 lists the new search from its first page.
        print("改变检索条件" + m_Text.text);
        ProductListUI2.instance.
            SetSearchName(m_Text.text);
        ProductListUI2.instance.loadData(0);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
