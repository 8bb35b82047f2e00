/*
 * Runs a favorites panel with three lists (houses, products, designs), showing one at a time and
 * tracking it in m_CurrentSelectedUI. Start wires the buttons and opens the house tab, and resetUI
 * clears the tracked tab first so the house tab is rebuilt in full. When its tab is already
 * current, a tab handler only resets and reloads that list from page 0. Otherwise it records the
 * tab as current, highlights its label, shows, resets and loads the list at page 0, hides and dims
 * the other two, and puts the design collection back in normal mode. refreshUI forwards to the
 * current list only.
 */
using UnityEngine;
using DataManager;
using UnityEngine.UI;
using ElraNix;
using ElraNix.DataNotConfuser;

namespace ElraNix {
	public class AlternateFavorListType : UIInterface {

		[SerializeField]
		Color unselectedcolor;
		[SerializeField]
		Color selectedcolor;

		public Button favorHouseButton;
		public Text favorHouseText;
		public GameObject m_FavorHouseListUI;

		public Button favorProductButton;
		public Text favorProductText;
		public GameObject m_FavorProductListUI;

		public Button favorDesignButton;
		public Text favorDesignText;
		public GameObject m_FavorDesignListUI;

		/// <summary>
		/// Null until a tab is first chosen; each tab handler compares it by reference to decide
		/// between the reload-only path and the full switch.
		/// </summary>
		public GameObject m_CurrentSelectedUI = null;

		//为了使用收藏夹中的设计列表类型
		[SerializeField]
		MyDesignListCollectionManager m_MyDesignListCollectionManager;

		// Use this for initialization
		void Start () {
			favorHouseButton.onClick.AddListener (clickFavorHouseButton);
			favorProductButton.onClick.AddListener (clickFavorProductButton);
			favorDesignButton.onClick.AddListener (clickFavorDesignButton);

			clickFavorHouseButton ();
		}
		
		// Update is called once per frame
		void Update () {
		
		}
		public override void refreshUI ()
		{

			// Before any tab has been picked, nothing is refreshed.
			if (m_CurrentSelectedUI != null) {
				m_CurrentSelectedUI.GetComponent<UIInterface> ().refreshUI ();
			}

		}

		public override void resetUI ()
		{
			//从主界面弹出时候重新设置值
			m_CurrentSelectedUI = null;
			// Because the field was just cleared, the handler takes the full switch path even if
			// the house tab was already current.
			clickFavorHouseButton ();
		}

		/// <summary>
		/// Clicks the favor house button.
		/// </summary>
		void clickFavorHouseButton()
		{

			//防止连续地点击相同按钮的情况下 界面重复刷新
			if (m_CurrentSelectedUI != null && m_CurrentSelectedUI == m_FavorHouseListUI) {

				// Reload-only path: it returns early, so label colors, the other tabs and the
				// collection manager's mode are left as they were.
				UIInterface _uiinterface = m_CurrentSelectedUI.GetComponent<UIInterface> ();
				_uiinterface.resetUI ();
				_uiinterface.loadData (0);

				return;
			}

			m_CurrentSelectedUI = m_FavorHouseListUI;

			//设置色值
			favorHouseText.color = selectedcolor;

			//设置显示界面
			m_FavorHouseListUI.SetActive(true);
			//恢复界面
			m_FavorHouseListUI.GetComponent<UIInterface> ().resetUI ();

			//加载数据
			m_FavorHouseListUI.GetComponent<UIInterface> ().loadData (0);


			//设置色值
			favorProductText.color = unselectedcolor;
			m_FavorProductListUI.SetActive(false);

			//设置色值
			favorDesignText.color = unselectedcolor;
			m_FavorDesignListUI.SetActive(false);

			//清缓存
			m_MyDesignListCollectionManager.reset ();
		}

		/// <summary>
		/// Clicks the favor product button.
		/// </summary>
		void clickFavorProductButton()
		{
			//防止连续地点击相同按钮的情况下 界面重复刷新
			if (m_CurrentSelectedUI != null && m_CurrentSelectedUI == m_FavorProductListUI) {
				
				UIInterface _uiinterface = m_CurrentSelectedUI.GetComponent<UIInterface> ();
				_uiinterface.resetUI ();
				_uiinterface.loadData (0);

				Debuger.LogError("点击已经显示的标签！");
				return;
			}

			m_CurrentSelectedUI = m_FavorProductListUI;

			//设置色值
			favorHouseText.color = unselectedcolor;
			m_FavorHouseListUI.SetActive(false);

			//设置色值
			favorProductText.color = selectedcolor;
			m_FavorProductListUI.SetActive(true);
			//恢复界面
			m_FavorProductListUI.GetComponent<UIInterface> ().resetUI ();
			//加载数据
			m_FavorProductListUI.GetComponent<UIInterface> ().loadData (0);

			//设置色值
			favorDesignText.color = unselectedcolor;
			m_FavorDesignListUI.SetActive(false);

			//清缓存
			m_MyDesignListCollectionManager.reset ();
		}

		/// <summary>
		/// Clicks the favor design button.
		/// </summary>
		void clickFavorDesignButton()
		{
			//防止连续地点击相同按钮的情况下 界面重复刷新
			if (m_CurrentSelectedUI != null && m_CurrentSelectedUI == m_FavorDesignListUI) {
				
				UIInterface _uiinterface = m_CurrentSelectedUI.GetComponent<UIInterface> ();
				_uiinterface.resetUI ();
				_uiinterface.loadData (0);

				return;
			}
			m_CurrentSelectedUI = m_FavorDesignListUI;

			//设置色值
			favorHouseText.color = unselectedcolor;
			m_FavorHouseListUI.SetActive(false);

			//设置色值
			favorProductText.color = unselectedcolor;
			m_FavorProductListUI.SetActive(false);

			//设置色值
			favorDesignText.color = selectedcolor;
			m_FavorDesignListUI.SetActive(true);
			//恢复界面
			m_FavorDesignListUI.GetComponent<UIInterface> ().resetUI ();
			//加载数据
			m_FavorDesignListUI.GetComponent<UIInterface> ().loadData (0);

			//清缓存
			m_MyDesignListCollectionManager.reset ();

		}

		public override void setUIData (UIData _data)
		{
		}

		/// <summary>
		/// Only delegates to the base implementation; it neither picks a tab nor loads any list.
		/// </summary>
		public override void loadData (int _page = 0)
		{
			base.loadData(_page);
		}
	}
}
