/*
 * Opens the shared small info popup for the product held by the BriefProductInfoView2 on this
 * object's parent and places it by this button's position. Clicks do nothing when the parent has
 * no such view.
 */
using ElraNix;
using ElraNix.DataNotConfuser;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SmallInfoButton : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        BriefProductInfoView2 _info_view =
            transform.parent.gameObject.GetComponent<BriefProductInfoView2>();
        if (_info_view != null)
        {
            MallListPanel2.instance.mSmallFurnitureInfoViews2.SetData(_info_view.m_ProductBaseData);
            MallListPanel2.instance.mSmallFurnitureInfoViews2.Show(this.GetComponent<Button>());
        }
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
