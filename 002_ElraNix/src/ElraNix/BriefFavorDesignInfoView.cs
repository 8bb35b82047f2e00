/*
 * Card for one favourited design plan in a list that supports selecting several cards. It shows
 * name, area, outline and picture, and both the picture and the favourite button open the plan's
 * details. Each new data set resets the card to unselected. Every selection change is reported to
 * parent objects through SendMessageUpwards, so the list's selected set follows the card's colour.
 */
using ElraNix.DataNotConfuser;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace ElraNix
{
    /// <summary>
    /// 收藏的方案简要信息
    /// </summary>
    public class BriefFavorDesignInfoView : UIInterface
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

		public BriefFavorDesignInfoView ()
		{
		}

        public void Start()
        {
            // Without a selectButton no click handler is attached at all, including the ones for
            // the picture and the favourite button.
            if (selectButton != null)
            {
                selectButton.onClick.AddListener(setSelectedState);
                designImage.GetComponent<Button>().onClick.AddListener(openHouseDetails);
                favorButton.onClick.AddListener(openHouseDetails);

            }

        }
        public override void setUIData(UIData _data)
        {
            if (_data is HouseBaseData)
            {
                basedata = _data as HouseBaseData;
                setMyDesignBaseData();
                // Resetting to false also sends removeFromSelectedGameObjects, so a reused card
                // leaves the parent's selected set whenever it gets new data.
                setSelectedState(false);
            }
            else
            {
                Debuger.LogError("BriefFavorDesignInfoView set data error!!!");
            }
        }
        void setMyDesignBaseData()
        {
            namesizeText.text = basedata.name + " " + basedata.area;
            // A null outline or image name leaves the previous text or picture in place instead of
            // clearing it.
            if (basedata.outline != null)
            {
                briefinfoText.text = basedata.outline;
            }
            gameObject.SetActive(true);
            if (basedata.img_house != null)
            {
                loader.loadImage(UrlManager.GetImageUrl(basedata.img_house));
            }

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
        /// (FavorDesignListUI, FavorDesignListUI2, MyFavorDesignListUI2) are changed together so
        /// they always match.
        /// </summary>
        public void setSelectedState(bool _isselected)
        {
            Debuger.Log("run here , _isselected = " + _isselected);
            isSelected = _isselected;
            if (isSelected)
            {
                // The colour is set only when selectButton exists, but the message to the parents
                // is sent either way.
                if (selectButton != null)
                    selectButton.GetComponent<Image>().color = selectedColor;
                // SendMessageUpwards calls the method of this name on every component of this
                // object and its ancestors. With the default options, Unity logs an error if
                // nothing receives it.
                SendMessageUpwards("addToSelectedGameObjects", gameObject);
            }
            else
            {
                if (selectButton != null)
                    selectButton.GetComponent<Image>().color = unselectedColor;
                SendMessageUpwards("removeFromSelectedGameObjects", gameObject);

            }
        }

        /// <summary>
        /// Same effect as setVisibleSelectedBox, but callable from other classes.
        /// </summary>
        public void displaySelectedMark(bool _isdisplay)
        {
            selectButton.gameObject.SetActive(_isdisplay);
        }
        void openHouseDetails()
        {
            Debuger.Log("click!! openHouseDetails!");
            // Opens house details for this house id with 3.
            VRRoomMainUI.instance.m_HomeDetailsUI.loadDataById(basedata.house_id, 3);
        }
    }
}
