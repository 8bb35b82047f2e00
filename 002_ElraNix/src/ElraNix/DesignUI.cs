/*
 * Runs the design page toolbar. Start wires each button to a handler, and the handlers switch
 * camera views through SViewManage, toggle the shop panel, or drive the save flow. Saving the
 * scene needs at least one effect image in HouseDesignManager; it then offers save-as-new and,
 * when mPreType is 5, overwrite. Each choice sets m_DesignSave's save type before toggling the
 * save panel. Saving the work design is refused in home-player mode, and disabling the page
 * switches back to the 3D view.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using MaterialUI;
using ElraNix;
using ElraNix.DataNotConfuser;

namespace ElraNix {
    public class DesignUI : UIInterface {
		
        public static DesignUI instance;

        public ProductCategoryUI m_ProductCategoryUI;
        public ProductDetailsUI2 m_ProductDetailsUI2;


        [SerializeField] private GameObject m_SaveScenePanel;
        [SerializeField] private DesignSave m_DesignSave;

        [SerializeField] private Button m_SaveWorkDesignButton;
        [SerializeField] private Button m_SaveSceneButton;
        [SerializeField] private Button m_SaveAsNewButton;
        [SerializeField] private Button m_OverwriteSaveButton;
        [SerializeField] private Button m_ExitDesignButton;
        [SerializeField] private Button m_ShopButton;

        [SerializeField] private GameObject m_ShopPanel;
        [SerializeField] private GameObject m_NoEffectImageNotice;

        [SerializeField] private Button m3DViewButton;
        [SerializeField] private Button mTopViewButton;//bird's View
        [SerializeField] private SelectedButtonState mTopViewState;
        [SerializeField] private SelectedButtonState m3DViewState;

        public void Awake() {
            instance = this;
        }
        public void Start() {
            m_SaveSceneButton.onClick.AddListener(OnClickSaveScene);
            m_ExitDesignButton.onClick.AddListener(ExitDesign);

            m3DViewButton.onClick.AddListener(OnClick3DButton);
            mTopViewButton.onClick.AddListener(OnClickBridViewButton);
            m_ShopButton.onClick.AddListener(OnClickShopList);


            m_SaveAsNewButton.onClick.AddListener(OnClickSaveAsNewSceneButton);
            m_OverwriteSaveButton.onClick.AddListener(OnClickOverwriteSaveButton);

            m_SaveWorkDesignButton.onClick.AddListener(OnClickSaveWorkDesign);
        }

        public void OnDisable() {//为了退出的时候设置视角高度
            Debuger.Log("DesignUI OnDisable! with gameobject：" + gameObject.name);
            // Calling the 3D handler means the page always leaves both the camera and the view
            // buttons in 3D mode.
            OnClick3DButton();
        }

        public void OnEnable() {
        }

        private void OnClickSaveWorkDesign() {
            if (VRRoomMainUI2.instance.MInterfaceMode== InterfaceMode.HomePlayerMode) {
			    MaterialUI.SnackbarManager.Show("需要进入设计界面才能保存哦",2, new Color(0, 0, 0, 1), new Color(255, 255, 255, 255), 18, string.Empty, new Action(delegate() {
                    Debuger.Log("Action clicked");
                }));
                return;
            }
            // The save type is recorded on m_DesignSave before the panel is shown, and the two
            // scene-save choice buttons are hidden.
            m_DesignSave.m_SaveType = SaveType.SaveWorkDesign;
            // This toggles the panel, so a second click closes it again.
            m_SaveScenePanel.SetActive(!m_SaveScenePanel.activeSelf);
            m_SaveAsNewButton.gameObject.SetActive(false);
            m_OverwriteSaveButton.gameObject.SetActive(false);
        }

        public void OnClickVRButton() {
            // The notice does not stop the switch: the VR view is set whether or not a headset is
            // connected.
            if (!SViewManage.instance.IsConnectVIVE()) {
                MaterialUI.SnackbarManager.Show("需要先连接HTC VIVE 才能使用VR漫游功能哦！", 2, new Color(0, 0, 0, 1), new Color(255, 255, 255, 255), 18, string.Empty, new Action(delegate () {
                    Debuger.Log("Action clicked");
                }));
            }
            SetView(SViewManage.view.VR);
        }

        public void OnClick3DButton() {//3d 3维视角
            Debuger.Log("切换视角的时候的提示取消了！");

            SetView(SViewManage.view.D3);
            m3DViewState.Select();
            mTopViewState.UnSelected();
        }

        public void OnClickVerticalViewButton() {
            SetView(SViewManage.view.Vertical);
            m3DViewState.UnSelected();
            mTopViewState.Select();
        }

        public void OnClickBridViewButton() {//bird's View
            // Both the bird's-eye view and the vertical view mark the top-view button as selected,
            // since only two view buttons are tracked.
            SetView(SViewManage.view.BridView);
            m3DViewState.UnSelected();
            mTopViewState.Select();
        }

        private void SetView(SViewManage.view viewMode) {
            // Unity's bool conversion treats a destroyed manager like null, so a missing or
            // destroyed SViewManage is logged and the view stays as it is.
            if (!SViewManage.instance) {
                Debuger.LogError("未设置视觉管理");
                return;
            }
            SViewManage.instance.SetView(viewMode);
        }

        public override void InitUI() {
            m_ProductCategoryUI.LoadCatagoryData();
        }

        public override void setUIData(UIData _data) {
        }

        public void OnClickSaveScene() {
            // With no effect images the notice is shown and neither save choice appears.
            if (HouseDesignManager.instance.m_EffectImage_Dict.Count==0) {
                m_NoEffectImageNotice.SetActive(true);
                return;
            }
            // Closes the save panel and toggles the choice buttons, so a second click hides them
            // again; overwrite is offered only when mPreType is 5.
            m_SaveScenePanel.SetActive(false);
            m_SaveAsNewButton.gameObject.SetActive(!m_SaveAsNewButton.gameObject.activeSelf);
            if (HouseDesignManager.instance.mPreType==5) {
                m_OverwriteSaveButton.gameObject.SetActive(!m_OverwriteSaveButton.gameObject.activeSelf);
            }
        }
        public void OnClickSaveAsNewSceneButton() {
            // Either choice hides both choice buttons before toggling the panel, so only the
            // chosen save type is pending.
            m_DesignSave.m_SaveType = SaveType.SavaAsNewHouseDesign;
            m_SaveAsNewButton.gameObject.SetActive(false);
            m_OverwriteSaveButton.gameObject.SetActive(false);
            m_SaveScenePanel.SetActive(!m_SaveScenePanel.activeSelf);
        }

        public void OnClickOverwriteSaveButton() {
            m_DesignSave.m_SaveType = SaveType.OverwriteSaveHouseDesign;
            m_SaveAsNewButton.gameObject.SetActive(false);
            m_OverwriteSaveButton.gameObject.SetActive(false);
            m_SaveScenePanel.SetActive(!m_SaveScenePanel.activeSelf);
        }

        public void ExitDesign() {
            Debuger.Log("Exit Design!");
            UIManager.instance.GotoMainPage();
        }

        public void OnClickShopList() {
            m_ShopPanel.SetActive(!m_ShopPanel.activeSelf);
        }

        /// <summary>
        /// Hides the two choice buttons but leaves the save panel and m_SaveType as they are.
        /// </summary>
        public void QuitSaveDesignPanel() {
            m_OverwriteSaveButton.gameObject.SetActive(false);
            m_SaveAsNewButton.gameObject.SetActive(false);

        }
    }
}
