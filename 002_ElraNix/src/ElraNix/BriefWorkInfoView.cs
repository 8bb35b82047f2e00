/*
 * Shows one saved work as a list entry with name, area, last-modified time and picture, and lets
 * it be selected. setUIData stores the WorkBaseData, fills the entry and resets it to unselected.
 * Selecting or deselecting also adds or removes the entry's GameObject in WorkListUI's selection.
 * Clicking the picture or the edit button opens the work in the home details view.
 */
using UnityEngine;
using UnityEngine.UI;
using ElraNix;
using ElraNix.DataNotConfuser;

namespace ElraNix {
    public class BriefWorkInfoView : UIInterface {
        public WorkBaseData basedata;

        public Image workimage;
        public ImageLoader loader;
        public Button editButton;
        public Text namesizeText;
        public Text savetimeinfotext;

        public Color unselectedColor;
        public Color selectedColor;
        public Button selectButton;
        [SerializeField]
       private bool isSelected;


        public void Start() {
            if (selectButton!=null) {
                selectButton.onClick.AddListener(setSelectedState);
            }
            workimage.GetComponent<Button>().onClick.AddListener(openHouseDetails);
            editButton.GetComponent<Button>().onClick.AddListener(openHouseDetails);
            
        }

        public override void setUIData(UIData _data) {
            // Data of any other type is ignored without logging. Resetting selection to false here
            // also removes a reused entry from WorkListUI's selection.
            if (_data is WorkBaseData) {
                basedata = _data as WorkBaseData;
                setHouseBaseData();
                setSelectedState(false);
            }
        }

        private void setHouseBaseData() {
            namesizeText.text = basedata.name +" "+basedata.area;
            savetimeinfotext.text = "最后修改时间："+StaticFunction.GetStringDayTime(basedata.update_time);
            gameObject.SetActive(true);
            loader.loadImage(UrlManager.GetImageUrl(basedata.img_house));

        }
        //用在家装公司的管理员账户下面
        private void setVisibleSelectedBox(bool _isvisible = false) {
            selectButton.gameObject.SetActive(_isvisible);
        }
        //click change the selected state;
        private void setSelectedState() {
            // Flips the current state; this overload is the one bound to selectButton in Start.
            setSelectedState(!isSelected);
        }

        public void setSelectedState(bool _isselected) {
            isSelected = _isselected;
            if (isSelected) {
                selectButton.GetComponent<Image>().color = selectedColor;
                WorkListUI.instance.addToSelectedGameObjects(gameObject);
            } else {
                selectButton.GetComponent<Image>().color = unselectedColor;
                WorkListUI.instance.removeFromSelectedGameObjects(gameObject);
            }
        }

        public void displaySelectedMark(bool _isdisplay) {
             selectButton.gameObject.SetActive(_isdisplay);
        }

        private void openHouseDetails() {
            Debuger.Log("click!!");
            // Loads by house_id, so basedata must have been set through setUIData before the first
            // click.
            VRRoomMainUI.instance.m_HomeDetailsUI.loadDataById(basedata.house_id,5);
        }
    }
}
