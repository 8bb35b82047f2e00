/*
 * Marks a scene object as selectable furniture, taking its ID from the GameObject name when it
 * wakes. Pointing a hand at it records it as the selected piece and shows a grab hint. A trigger
 * click opens the detail panel with the record DTabFurniture holds for that ID.
 */
using UnityEngine;

public class Furniture : MonoBehaviour, IHandEnterHandler, IHandExitHandler, IHandClickTriggerHandler
{
    public string m_sFurnitureId;//家具ID

    public static Furniture s_pSelectFurniture;//选中的家具

    private void Awake()
    {
        InitData();
    }

    void Start()
    {
        
    }

    void Update()
    {

    }

    public void InitData()
    {
        // Text before the first '(' becomes the ID, so "Sofa01(Clone)" gives "Sofa01", and a name
        // with no bracket is used whole.
        m_sFurnitureId = name.Split('(')[0];
    }

    /// <summary>
    /// The hand controller calls this by name through SendMessage, so renaming it would stop clicks
    /// without any error.
    /// </summary>
    public void OnHandClickTrigger(ClickedEventArgs e)
    {
        if(string.IsNullOrEmpty(m_sFurnitureId))
        {
            Debuger.LogError(name+"的编号为空");
            return;
        }
        UIManage.ShowFurnitureDetailedInfo(DTabFurniture.GetFurnitureDataWithID(m_sFurnitureId));
        Debuger.Log("Click OK");
    }

    public void OnHandEnterHandler(ClickedEventArgs e)
    {
        s_pSelectFurniture = this;
        UIGuide_Manage.instance.Guide(UIGuide_Manage.prompt.watchAndGrabFurniture);
    }

    public void OnHandExitHandler(ClickedEventArgs e)
    {

    }
}
