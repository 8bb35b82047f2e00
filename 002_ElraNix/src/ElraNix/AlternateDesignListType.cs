/*
 * Switches a panel between two child lists, a hot design list and the user's design list, each
 * driven through its UIInterface component. Start wires the two tab buttons, and loadData always
 * returns to the hot list. Selecting a tab shows its list, hides the other, recolors the tab
 * labels, shows or hides the matching extra object groups, points the shared InputSearchManager at
 * the shown list so searches go to it, and then asks that list to load page 0. refreshUI forwards
 * to whichever list is active.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DataManager;
using ElraNix;
using ElraNix.DataNotConfuser;
using MaterialUI;
using UnityEngine.Events;

namespace ElraNix {
	public class AlternateDesignListType : UIInterface {

		[SerializeField]
		Color unselectedcolor;
		[SerializeField]
		Color selectedcolor;

		public Button hotDesignListButton;
		public Text hotDesignListText;

		public Button myDesignListButton;
		public Text myDesignListText;

		public GameObject hotDesignList;
		public GameObject myDesignList;

		public List<GameObject> hotDesignObjects;
		public List<GameObject> myDesignObjects;

		/// <summary>
		/// M_s the input search manager.
		/// </summary>
		public InputSearchManager m_InputSearchManager;

		// Use this for initialization
		void Start () {
			hotDesignListButton.onClick.AddListener (clickHotDesignListButton);
			myDesignListButton.onClick.AddListener (clickMyDesignListButton);
		}
		
		// Update is called once per frame
		void Update () {
		
		}
		public override void setUIData (UIData _data)
		{
		}

		public override void refreshUI ()
		{
			// If both lists are active the hot list wins; if neither is active nothing is
			// refreshed.
			if (hotDesignList.activeSelf) {
				hotDesignList.GetComponent<UIInterface> ().refreshUI ();
			} else if (myDesignList.activeSelf) {
				myDesignList.GetComponent<UIInterface> ().refreshUI ();
			}
		}
		
		public override void loadData (int _page = 0)
		{
			hotDesignList.SetActive (true);
			myDesignList.SetActive (false);
			clickHotDesignListButton ();
		}

		void clickHotDesignListButton()
		{
			hotDesignList.SetActive (true);
			myDesignList.SetActive (false);
			//设置色值
			hotDesignListText.color = selectedcolor;
			myDesignListText.color = unselectedcolor;
			
			
			// Null lists are skipped; each object in hotDesignObjects is shown here and hidden on
			// the other tab, so these groups follow the selected tab.
			if (hotDesignObjects != null) {
				
				int hotObjectCount = hotDesignObjects.Count;
				
				for(int i = 0; i < hotObjectCount; i++) {
					hotDesignObjects[i].SetActive(true);
				}
			}
			
			if (myDesignObjects != null) {
				
				int myObjectCount = myDesignObjects.Count;
				
				for(int i = 0; i < myObjectCount; i++) {
					myDesignObjects[i].SetActive(false);
				}
			}
			
			// The search target is changed before loading, so text searched afterwards filters the
			// list now on screen.
			SetSearchControlPanel (hotDesignList);
			
			hotDesignList.GetComponent<UIInterface> ().loadData (0);
			
		}

		void clickMyDesignListButton()
		{
			hotDesignList.SetActive (false);
			myDesignList.SetActive (true);
			//设置色值
			hotDesignListText.color = unselectedcolor;
			myDesignListText.color = selectedcolor;
			
			
			if (hotDesignObjects != null) {
				
				int hotObjectCount = hotDesignObjects.Count;
				
				for(int i = 0; i < hotObjectCount; i++) {
					hotDesignObjects[i].SetActive(false);
				}
			}
			
			if (myDesignObjects != null) {
				
				int myObjectCount = myDesignObjects.Count;
				
				for(int i = 0; i < myObjectCount; i++) {
					myDesignObjects[i].SetActive(true);
				}
			}
			
			SetSearchControlPanel (myDesignList);
			
			myDesignList.GetComponent<UIInterface> ().loadData (0);
			
		}

		/// <summary>
		/// Does nothing when no search manager is assigned; otherwise the manager's target becomes
		/// the UIInterface on _obj, which is null if _obj has none.
		/// </summary>
		void SetSearchControlPanel(GameObject _obj)
		{
			if (m_InputSearchManager != null) {
				m_InputSearchManager.m_UIInterface = _obj.GetComponent<UIInterface>();
			}
		}
	}
}
