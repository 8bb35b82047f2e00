/*
 * Switches the app between its login, main, design, VR and full-view pages by toggling GameObjects
 * and pointing currentUI at the active page's UIInterface. A static instance set in Awake lets
 * other classes call it. Design mode and the main page work as a pair: gotoDesign records whether
 * the favourites and details panels were open before hiding them, and GotoMainPage restores those
 * states, so gotoDesign should run first.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;
using MaterialUI;
using InterfaceIO;
using PelteVio;
using ElraNix.ImageList;
using UnityEngine.SceneManagement;

namespace ElraNix
{
	public class UIManager : MonoBehaviour
	{
        public GameObject m_pMainCanvas;
		public static UIManager instance;
		public GameObject MainUIPage;
		public GameObject LogInPage;
		public GameObject m_DesignPage;

		public UIInterface currentUI;
		public GameObject m_EasyTouch;

		#region right panel interface
        [SerializeField]
        GameObject mFavorPanelBG;
        [SerializeField]
        GameObject mRightPanel, mOperaiontPanel, mDetailsPanel;
        bool mIsFavorPanelOpen;
        public bool mIsDetailsPanelOpen;
		#endregion
		public FullView m_FullView;
		public GameObject m_FullViewGameObject;
		public GameObject m_FullViewUI;
		public VRImageIconList m_vrImageIconList;



		public GameObject m_FirstPersonPrefab;

		public void CheckAppVersion()
		{
			StartCoroutine (APIConnection.instance.CheckUpdateVersion ());
		}

        [SerializeField]
        TransMove m_TransMove;
        /// <summary>
        /// Static so callers need no reference; it does nothing when there is no UIManager or no
        /// TransMove assigned.
        /// </summary>
        public static void SetTransMoveState(bool _isMove)
        {
            if (instance != null && instance.m_TransMove != null)
            {
                instance.m_TransMove.enabled = _isMove;
            }
        }

		void Awake()
		{
			// Each Awake overwrites instance, so the last UIManager to wake is the one used.
			instance = this;
		}

		// Use this for initialization
		void Start ()
		{
		}
		
		// Update is called once per frame
		void Update ()
		{
		}

        public void gotoMainUI(GameObject _obj,DataNotConfuser.UIData _data)
        {
            // _obj is the page being left, such as the login object, and the data goes to the main
            // page's UIInterface.
            _obj.SetActive(false);
            MainUIPage.SetActive(true);
            currentUI = MainUIPage.GetComponent<UIInterface>();
            currentUI.setUIData(_data);
        }

        public void gotoDesign()
        {
            LogInPage.SetActive(false);
            // Before gotoDesign has run, these flags keep their default of false, so GotoMainPage
            // would show both panels closed.
            mIsFavorPanelOpen = mFavorPanelBG.activeSelf;
            mIsDetailsPanelOpen = mDetailsPanel.activeSelf;
            mDetailsPanel.SetActive(false);
            mFavorPanelBG.SetActive(false);
            mRightPanel.SetActive(false);
            mOperaiontPanel.SetActive(true);
            m_EasyTouch.SetActive(true);
            currentUI = m_DesignPage.GetComponent<UIInterface>();
            currentUI.InitUI();
            VRRoomMainUI2.instance.MInterfaceMode = InterfaceMode.DesignMode;
        }
        /// <summary>
        /// 进入观看模式
        /// </summary>
        public void GotoMainPage()
        {
            LogInPage.SetActive(false);
            mRightPanel.SetActive(true);
            mFavorPanelBG.SetActive(mIsFavorPanelOpen);
            mDetailsPanel.SetActive(mIsDetailsPanelOpen);
            mOperaiontPanel.SetActive(false);
            m_EasyTouch.SetActive(false);
            PelteVio.GalbevelUIManager.Instance.DestoryUI("MiniMapUI", 0);
            // Loads the scene named "empty" in the default single mode, which replaces the loaded
            // scene, after the mini map UI has been destroyed.
            SceneManager.LoadScene("empty");
            if (DesignSave.instance != null)
                DesignSave.instance.gameObject.SetActive(false);
            VRRoomMainUI2.instance.MInterfaceMode = InterfaceMode.ViewMode;
        }

		public void gotoVR()
		{
			LogInPage.SetActive (false);
			MainUIPage.SetActive (false);
			m_DesignPage.SetActive (false);
			// The design page's UIInterface is still initialised, even though that page object was
			// just deactivated.
			currentUI = m_DesignPage.GetComponent<UIInterface>();
			currentUI.InitUI ();
			m_EasyTouch.SetActive (false);
		}


		/// <summary>
		/// go to the full view interface, 
		/// </summary>
		public void GoToFullView(DataNotConfuser.HouseDetailsData2 _houseDetailsData2,HouseInfoType _type)
		{
			m_FullViewUI.SetActive(true);
			m_FullViewGameObject.SetActive (true);
			m_vrImageIconList.setDataList (_houseDetailsData2, _type);
			MainUIPage.SetActive (false);
			// GoToFullView and QuitFullView toggle the same objects in opposite directions, so
			// each undoes the other.
			m_FirstPersonPrefab.SetActive (false);
            HouseDesignManager.instance.gameObject.SetActive(false);
		}

		/// <summary>
		/// call web for get images;
		/// </summary>
		public void SetVRImage(string _url)
		{
			m_FullView.Init (_url);
		}
		public void QuitFullView()
		{
			m_FirstPersonPrefab.SetActive (true);
			MainUIPage.SetActive (true);
			m_FullViewUI.SetActive (false);
			m_FullViewGameObject.SetActive (false);
            HouseDesignManager.instance.gameObject.SetActive(true);
		}
	}
}
