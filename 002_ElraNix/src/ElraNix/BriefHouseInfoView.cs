/*
 * Card for one house in the interior design listing. It shows name, area, outline, picture and
 * favourite state, toggles the favourite on the server, and opens house details from the picture.
 * Input that is not HouseBaseData is ignored without a log. The sprite is cleared when the card is
 * disabled, so a re-enabled card starts without the old picture.
 */
using ElraNix.DataNotConfuser;
using UnityEngine;
using UnityEngine.UI;

namespace ElraNix {
    /// <summary>
    /// 室内设计的单个视图
    /// </summary>
    public class BriefHouseInfoView : UIInterface {
        HouseBaseData basedata;
        public Image houseImage;
        public ImageLoader loader;
        public Button favorButton;
        public Text namesizeText;
        public Text briefinfoText;

        public void Start () {
            favorButton.onClick.AddListener (setFavorState);
            houseImage.GetComponent<Button> ().onClick.AddListener (openHouseDetails);
        }

        private void OnDisable () {
            houseImage.sprite = null;
        }

        public override void setUIData (UIData _data) {
            if (_data is HouseBaseData) {
                basedata = _data as HouseBaseData;
                setHouseBaseData ();
            }
        }

        void setHouseBaseData () {
            bool state = false;
            // if_collect counts as favourited only when it equals "1". Null or any other value
            // shows the not-favourited state.
            if (basedata.if_collect == null) {

            } else if (basedata.if_collect.Equals("1")) {
                state = true;
            }

            favorButton.GetComponent<FavorStateSetting> ().setFavorState (state);

            namesizeText.text = basedata.name + " " + basedata.area;
            briefinfoText.text = basedata.outline;
            gameObject.SetActive (true);
            loader.loadImage (UrlManager.GetImageUrl (basedata.img_house));

        }


        void setFavorState () {

            favorButton.GetComponent<FavorStateSetting> ().setFavorState ();
            // The button state is flipped first, and its new isFavor value is sent to the server
            // with 1 and this house id.
            APIConnection.instance.changeFavorState (1, basedata.house_id, favorButton.GetComponent<FavorStateSetting> ().isFavor);
        }

        void openHouseDetails () {
            Debuger.Log ("click!!");
            // Opens house details for this house id with 1.
            VRRoomMainUI.instance.m_HomeDetailsUI.loadDataById (basedata.house_id, 1);
        }
    }
}
