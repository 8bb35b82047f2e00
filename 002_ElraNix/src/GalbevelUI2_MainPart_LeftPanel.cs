/*
 * Tracks whether the pointer is over the left catalogue panel through pointer enter and exit
 * events. The last instance to wake is exposed statically, so a drag coroutine can poll
 * pointerEnter.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class GalbevelUI2_MainPart_LeftPanel : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{

    public static GalbevelUI2_MainPart_LeftPanel instance = null;

    public bool pointerEnter = false;

    public void OnPointerEnter(PointerEventData eventData)
    {
        pointerEnter = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        pointerEnter = false;
    }

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

}
