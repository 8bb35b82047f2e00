/*
 * Makes a main-menu tab select itself when its button is clicked. Selecting shows the displayUI
 * panel, turns on the gradient and selected text color, tells the manager this tab is current, and
 * resets and loads the panel's UIInterface at page 0 while recording it in VRRoomMainUI. It also
 * hides the home and product details panels. Deselecting hides the panel and restores the plain
 * look.
 */
using UnityEngine;
using UnityEngine.UI;
using UiEffect;

namespace ElraNix {
	public class MainUISelectedState : UISelectedState {

		[SerializeField]
		Color unSelectedTextColor;
		[SerializeField]
		Color selectedTextColor;

		[SerializeField]
		Text text;

		[SerializeField]
		GameObject displayUI;

		// Use this for initialization
		public void Start () {
			gameObject.GetComponent<Button> ().onClick.AddListener (setSelectedState);
		}
		
		public void setSelectedState () {
			Debuger.Log ("Click GameObject: " + gameObject.name);
			setSelectedState (true);
		}

		public override void setSelectedState (bool isSelected)
		{
			if (displayUI != null) {

				Debuger.Log("setSelectedState for Gameobject: " + gameObject.name);

				// Unused assets are unloaded on both show and hide, whenever a panel is assigned.
				displayUI.SetActive (isSelected);
				//加载的时候卸载无用资源
				Resources.UnloadUnusedAssets ();

			}

			if (isSelected) {
				//开启渐变
				gameObject.GetComponent<GradientColor>().enabled = true;
				//色值为新色值
				text.color = selectedTextColor;

				//通知管理器  这个是被选中状态
				manager.setCurrentSelectedState (this);

				Debuger.Log("DisplayUI: " + displayUI.name);
				//执行相应的方法
				if (displayUI.GetComponent<UIInterface>() != null) {

					displayUI.GetComponent<UIInterface>().resetUI();
					displayUI.GetComponent<UIInterface>().loadData(0);

					//在VRRoomMainUI中记录相应的内容界面
					VRRoomMainUI.instance.SetCurrentUIInterface(displayUI.GetComponent<UIInterface>());
					
				}

				//如果第一级ui页面打开 则关闭两个详情页面
				VRRoomMainUI.instance.m_HomeDetailsUI.gameObject.SetActive (false);
				VRRoomMainUI.instance.m_ProductDetailsUI.gameObject.SetActive (false);


			} else {
				//关闭渐变
				gameObject.GetComponent<GradientColor>().enabled = false;
				//颜色为初始色值
				text.color = unSelectedTextColor;
			}
		}

	}

}
