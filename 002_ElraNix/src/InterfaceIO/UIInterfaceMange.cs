using UnityEngine;
using System.Collections.Generic;
using System;

namespace InterfaceIO
{
	/// <summary>
	/// Setup all interface for UI
	/// </summary>
	public class UIInterfaceMange : MonoBehaviour 
	{

		public static UIInterfaceMange instance; 

		public enum UI {Login_UI=1,house_type_UI=2,VR_room_UI=3,Decoration_UI=4};

		public List<GameObject> ui_list = new List<GameObject>();


		// Use this for initialization
		void Start () 
		{
			// Set in Start, not Awake, so it is still null during other objects' Awake.
			instance = this;
			ui_list.Clear();
		}

		public void playForwardUI(GameObject target_ui)
		{
			// if UI is null
			if (target_ui==null) 
			{
				return;
			}
            target_ui.SetActive(true);
			// if list contains target ui
			if (ui_list.Contains(target_ui)) 
			{
				// remove the target ui
				ui_list.Remove(target_ui);
			}
			ui_list.Add (target_ui);
		}


		public void playBackUI(GameObject current_ui)
		{
			// ui list is 0;
			int count = ui_list.Count;
			if (count==0) 
			{
				return;
			}
			if (count==1) 
			{
				// With one entry nothing is reactivated.
				current_ui.SetActive (false);
				ui_list.Remove (current_ui);
			}
			else
			{
				// set the previous gameobject active;
				current_ui.SetActive (false);
				// count-2 is read before Remove and is the previous entry only when current_ui is
				// last. Example: going back from C in [A, B, C] shows B.
				ui_list [count-2].gameObject.SetActive (true);
				ui_list.Remove (current_ui);
			}
		}

		public void LoadingTimeOut(DateTime deltatime)
		{
		}

	}
}
