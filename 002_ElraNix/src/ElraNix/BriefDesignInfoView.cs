/*
 * Card for one design plan. It shows the plan's name, area, district name, room counts, favourite
 * state and picture, and lets the user toggle the favourite or open the plan's detail panel. Data
 * arrives through setUIData, or through SetUIDataWithType, which also keeps the original
 * reference, the type and the house id; RemoveHouseBaseData clears those three fields. The click
 * handlers attached in Start read basedata, so data must be set before the card is clicked.
 */
using ElraNix.DataNotConfuser;
using UnityEngine;
using UnityEngine.UI;

namespace ElraNix {
    /// <summary>
    /// 简要的方案信息展示
    /// </summary>
    public class BriefDesignInfoView :UIInterface {
        UIData mUIData;//保留的原始引用
        [SerializeField]
        HouseBaseData basedata;
        public Image designImage;
        public ImageLoader loader;
        public Button favorButton;
        public Text namesizeText;
        public Text briefinfoText;
        #region 视图组件
        /// <summary>
        /// 户型图名称及类型
        /// </summary>
        [SerializeField]
        Text m_pHouseTypeText;
        #endregion
        /// <summary>
        /// 方案类型，点击数据详情布局的时候使用
        /// </summary>
        public int m_Type = -1;
        /// <summary>
        /// 方案id，点击数据详情进行使用
        /// </summary>
        public string mHouseId = string.Empty;

        public void Start () {
            favorButton.onClick.AddListener (setFavorState);
            designImage.GetComponent<Button> ().onClick.AddListener (openHouseDetails);
        }

        public override void setUIData (UIData _data) {
            if (_data is HouseBaseData) {
                basedata = _data as HouseBaseData;
                setHouseBaseData ();
            } else {
                Debuger.Log ("_data type is not designBaseData!");
            }
        }

        public override void SetUIDataWithType (UIData _data, int _type) {
            // mUIData and m_Type are stored even when the data is not a HouseBaseData, while
            // mHouseId is updated only for a HouseBaseData.
            mUIData = _data;
            //保存类型
            m_Type = _type;
            if (_data is HouseBaseData) {
                basedata = _data as HouseBaseData;
                mHouseId = basedata.house_id;
                setHouseBaseData ();
            } else {
                Debuger.Log ("_data type is not designBaseData!");
            }
        }

        /// <summary>
        /// Drops the house this view shows.
        /// </summary>
        public void RemoveHouseBaseData () {
            // Only the stored fields are cleared; the texts, image and active state are left
            // untouched.
            mUIData = null;
            basedata = null;
            mHouseId = string.Empty;
        }

        void setHouseBaseData () {
            try {
                bool state = false;
                // if_collect counts as favourited only when it equals "1". Null or any other value
                // shows the not-favourited state.
                if (basedata.if_collect == null) {
                } else if (basedata.if_collect.Equals("1")) {
                    state = true;
                }
                favorButton.GetComponent<FavorStateSetting2>().setFavorState(state);
                namesizeText.text = basedata.name + " " + basedata.area + "㎡";
                briefinfoText.text = basedata.qu_name;
                // The room-type label may be unassigned; in that case the other fields are still
                // filled.
                if (m_pHouseTypeText != null)
                {
                    m_pHouseTypeText.text = basedata.shi_num + "室" + basedata.ting_num + "厅";
                }
                // The card is activated before the image request starts, so the texts appear while
                // the picture is still loading. An exception thrown earlier in the block is only
                // logged, and the active state stays as it was.
                gameObject.SetActive(true);
                loader.loadImage (UrlManager.GetImageUrl (basedata.img_house));
            } catch (System.Exception e) {
                Debuger.LogError (e.ToString ());
            }
        }

        void setFavorState () {
            // The button's own state is flipped first, and its new isFavor value is sent to the
            // server together with 3 and this house id.
            favorButton.GetComponent<FavorStateSetting2>().setFavorState();
            APIConnection.instance.changeFavorState(3, basedata.house_id, favorButton.GetComponent<FavorStateSetting2>().isFavor);
        }

        void openHouseDetails()
		{
            Debuger.Log("click!!");
            // Opens the second detail panel with this house id and 3.
            VRRoomMainUI2.instance.OpenHouseDetailPanel2(basedata.house_id, 3);
        }
    }
}
