/*
 * Card for one of the user's own design plans. It shows name, area, outline and picture, opens
 * details from the favourite button or the picture, and reports selection changes to parent
 * objects. Each setUIData resets the card to unselected, which sends removeFromSelectedGameObjects
 * upward. setSelectedState colours selectButton without a null check, so a card that receives data
 * needs a selectButton, even though Start allows none.
 */
using ElraNix.DataNotConfuser;
using UnityEngine;
using UnityEngine.UI;

namespace ElraNix
{
    /// <summary>
    /// 我的方案简要信息
    /// </summary>
    public class BriefMyDesignInfoView : UIInterface
    {
        public HouseBaseData basedata;
        public Image designImage;
        public ImageLoader loader;
        public Button favorButton;
        public Text namesizeText;
        public Text briefinfoText;
        public Color unselectedColor;
        public Color selectedColor;
        public Button selectButton;
        [SerializeField]
        bool isSelected = false;

        public void Start()
        {
            if (selectButton != null)
            {
                selectButton.onClick.AddListener(setSelectedState);
            }
            // The favourite button and the picture both lead to the same details call.
            favorButton.onClick.AddListener(openHouseDetails);
            designImage.GetComponent<Button>().onClick.AddListener(openHouseDetails);
        }

        public override void setUIData(UIData _data)
        {
            if (_data is HouseBaseData)
            {
                basedata = _data as HouseBaseData;
                setHouseBaseData();
                // Each new plan starts unselected, so a reused card leaves the parent's selected
                // set.
                setSelectedState(false);
            }
        }
        void setHouseBaseData()
        {
            namesizeText.text = basedata.name + " " + basedata.area;
            briefinfoText.text = basedata.outline;
            gameObject.SetActive(true);
            loader.loadImage(UrlManager.GetImageUrl(basedata.img_house));
        }
        void setVisibleSelectedBox(bool _isvisible = false)
        {
            selectButton.gameObject.SetActive(_isvisible);
        }
        /// <summary>
        /// Toggle wired to the select button in Start.
        /// </summary>
        void setSelectedState()
        {
            setSelectedState(!isSelected);
        }

        /// <summary>
        /// The selected colour and the selected set of the list holding this card (MyDesignListUI,
        /// MyDesignListUI2, MyDesignListUI3, ...) change together.
        /// </summary>
        public void setSelectedState(bool _isselected)
        {
            isSelected = _isselected;
            if (isSelected)
            {
                selectButton.GetComponent<Image>().color = selectedColor;
                SendMessageUpwards("addToSelectedGameObjects", gameObject);
            }
            else
            {
                selectButton.GetComponent<Image>().color = unselectedColor;
                SendMessageUpwards("removeFromSelectedGameObjects", gameObject);

            }
        }

        public void displaySelectedMark(bool _isdisplay)
        {
            selectButton.gameObject.SetActive(_isdisplay);
        }
        void openHouseDetails()
        {
            Debuger.Log("click!!");
            // Opens house details for this house id with 6.
            VRRoomMainUI.instance.m_HomeDetailsUI.loadDataById(basedata.house_id, 6);
        }
    }
}
