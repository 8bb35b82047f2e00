/*
 * Switches a design list between two object groups, one for normal mode and one for selection
 * mode. reset shows enableGameObjectList and hides disableGameObjectList, and changeToSelect does
 * the reverse. The select button enters selection mode, while cancel and delete both return to
 * normal. Enabling or disabling the component also resets, so the panel reappears in normal mode.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DataManager;
using ElraNix;
using ElraNix.DataNotConfuser;
using MaterialUI;



namespace ElraNix {
	public class MyDesignListCollectionManager : MonoBehaviour {

		public List<GameObject> enableGameObjectList;
		public List<GameObject> disableGameObjectList;

		public Button selectedButton;
		public Button cancelButton;
		public Button deleteButton;

		public void Start()
		{
			selectedButton.onClick.AddListener (changeToSelect);
			cancelButton.onClick.AddListener (reset);
			// Only switches the mode back; this class does no deleting itself.
			deleteButton.onClick.AddListener (reset);

		}

		public void OnEnable()
		{
			reset ();
		}

		public void reset()
		{
			if (enableGameObjectList != null) {
				
				int enableObjectCount = enableGameObjectList.Count;
				
				for(int i = 0; i < enableObjectCount; i++) {
					enableGameObjectList[i].SetActive(true);
				}
			}
			
			if (disableGameObjectList != null) {
				
				int disableObjectCount = disableGameObjectList.Count;
				
				for(int i = 0; i < disableObjectCount; i++) {
					disableGameObjectList[i].SetActive(false);
				}
			}
		}

		public void changeToSelect()
		{
			if (enableGameObjectList != null) {
				
				int enableObjectCount = enableGameObjectList.Count;
				
				for(int i = 0; i < enableObjectCount; i++) {
					//相应的gameobject相应地隐藏
					enableGameObjectList[i].SetActive(false);
					
				}
			}
			
			if (disableGameObjectList != null) {
				
				int disableObjectCount = disableGameObjectList.Count;
				
				for(int i = 0; i < disableObjectCount; i++) {
					//相应的gameobject相应地显示
					disableGameObjectList[i].SetActive(true);
					
				}
			}
		}
		
		public void OnDisable()
		{
			reset ();
		}
		
	}
}
