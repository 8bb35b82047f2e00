/*
 * Test harness: each of two buttons calls FullView.Init with null and its own texture, switching
 * the view between texture1 and texture2.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class TestFullView : MonoBehaviour
{

    public Button btn1;
    public Button btn2;
    public Texture2D texture1;
    public Texture2D texture2;
    public FullView m_FullView;
    private void Start()
    {
        btn1.onClick.AddListener(OnClickBtn1);
        btn2.onClick.AddListener(OnClickBtn2);
    }
    private void Update()
    {

    }

    private void OnClickBtn1()
    {
        m_FullView.Init(null,texture1);
    }
    private void OnClickBtn2()
    {
        m_FullView.Init(null, texture2);
    }

}
