/*
 * Card for one favourited mall product, showing name, specification and thumbnail from
 * FavorProductBaseData. The user can select the card, remove the product from favourites with the
 * favourite button, or open product details from the picture. Removal and selection are both
 * messages sent up the hierarchy with SendMessageUpwards. The card therefore relies on a parent
 * component that handles RemoveSingleProductAndRefresh, addToSelectedGameObjects and
 * removeFromSelectedGameObjects.
 */
using ElraNix.DataNotConfuser;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace ElraNix
{
    public class BriefFavorProductInfoView : UIInterface
    {
        public FavorProductBaseData basedata;
        public Image productImage;
        public ImageLoader loader;
        public Button favorButton;
        public Text productNameText;
        public Text brandText;
        public Color unselectedColor;
        public Color selectedColor;
        public Button selectButton;
        [SerializeField]
        bool isSelected = false;

		public BriefFavorProductInfoView ()
		{
		}

        public void Start()
        {
            if (selectButton != null)
            {
                selectButton.onClick.AddListener(setSelectedState);

            }
            favorButton.onClick.AddListener(CancelFavorState);
            productImage.GetComponent<Button>().onClick.AddListener(OpenProductDetails);
        }

        public override void setUIData(UIData _data)
        {
            // Data of any other type is logged, and the card is left untouched.
            if (_data is FavorProductBaseData)
            {
                basedata = _data as FavorProductBaseData;
                Debuger.Log("Set Data！");
                setFavorProductData();
                // Each new product starts unselected, which also sends
                // removeFromSelectedGameObjects upward.
                setSelectedState(false);
            }
            else
            {
                Debuger.LogError("_data 有问题！");
            }
        }

        /// <summary>
        /// Does nothing if the product has no goods_id; the list holding this card removes it.
        /// </summary>
        void CancelFavorState()
        {
            if (basedata.goods_id != null)
            {
                // The goods id is the only argument the receiving list gets for identifying the
                // product.
                SendMessageUpwards("RemoveSingleProductAndRefresh", basedata.goods_id);

            }
        }
        
        void setFavorProductData()
        {
            productNameText.text = basedata.goods_name;
            brandText.text = basedata.specifications;
            gameObject.SetActive(true);
            // Thumbnails are fetched through the mall image URL builder, not the house image one
            // used by the house and design cards.
            loader.loadImage(UrlManager.GetMallImageUrl(basedata.goods_thumb));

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
        /// Keeps the colour and membership in the selected set of the list holding this card
        /// (FavorProductListUI, FavorProductListUI2, MyFavorProductListUI2) in step.
        /// </summary>
        public void setSelectedState(bool _isselected)
        {
            Debuger.Log("run here , _isselected = " + _isselected);
            isSelected = _isselected;
            if (isSelected)
            {
                // selectButton is used here without a null check, so the card needs one once data
                // is set, even though Start allows none.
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
        public void OpenProductDetails()
        {
            Debuger.Log("click!!");
            // Opens product details for this goods id with 2.
            VRRoomMainUI.instance.m_ProductDetailsUI.loadDataById(basedata.goods_id, 2);
        }
    }
}
