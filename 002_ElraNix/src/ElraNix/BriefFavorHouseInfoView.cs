/*
 * Card for one favourited floor plan in a list that supports selecting several cards. It shows
 * name, area, outline and picture, opens the plan's details from the favourite button, and reports
 * selection changes to its parents. Setting data resets the card to unselected. setSelectedState
 * colours selectButton without a null check, so a card that receives data needs a selectButton,
 * even though Start allows none.
 */
using ElraNix.DataNotConfuser;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace ElraNix
{
    /// <summary>
    /// 收藏的户型简要信息
    /// </summary>
    public class BriefFavorHouseInfoView : UIInterface
    {
        public HouseBaseData basedata;
        public Image houseImage;
        public ImageLoader loader;
        public Button favorButton;
        public Text namesizeText;
        public Text briefinfoText;
        public Color unselectedColor;
        public Color selectedColor;
        public Button selectButton;
        [SerializeField]
        bool isSelected = false;

		public BriefFavorHouseInfoView ()
		{
		}

        public void Start()
        {
            if (selectButton != null)
            {
                selectButton.onClick.AddListener(setSelectedState);

            }
            // Attached whether or not selectButton exists. The picture itself gets no click
            // handler in this card.
            favorButton.onClick.AddListener(openHouseDetails);
        }

        public override void setUIData(UIData _data)
        {
            if (_data is HouseBaseData)
            {
                basedata = _data as HouseBaseData;
                setHouseBaseData();
                // Resetting to false also sends removeFromSelectedGameObjects upward, so a reused
                // card drops out of the parent's selected set.
                setSelectedState(false);
            }


        }


        void setHouseBaseData()
        {
            namesizeText.text = basedata.name + " " + basedata.area;
            // The outline is copied even when it is null, which clears the text.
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
        /// The colour and membership in the selected set of the list holding this card
        /// (FavorHouseListUI, FavorHouseListUI2, MyFavorHouseListUI2) are updated together.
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

		/// <summary>
		/// 打开户型详情
		/// </summary>
        void openHouseDetails()
        {
            Debuger.Log("click!! openHouseDetails!");
            // Opens house details for this house id with 1.
            VRRoomMainUI.instance.m_HomeDetailsUI.loadDataById(basedata.house_id, 1);
        }
    }
}
