/*
 * Places category labels in one row while tracking the width left. InitWidth sets the budget to
 * the RectTransform width minus the layout's side padding. Each add accepts a label only if it
 * fits, then subtracts its width plus spacing. HideAllLabel deactivates the pooled labels and
 * restores the full budget.
 */
namespace ElraNix.LabelList
{
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.EventSystems;
	using System.Collections.Generic;
	using EnhancedUI;
	using EnhancedUI.EnhancedScroller;
	using ElraNix.DataNotConfuser;

	//在改标签父物体上挂此组件，排列标签
	/// <summary>
	/// Lays labels out in a single row, adding them only while the remaining width allows.
	/// </summary>
	public class AdaptiveLabelContainer : MonoBehaviour {
		public GameObject m_LabelInstance;

		public HorizontalLayoutGroup m_HorizontalLayoutGroup;

		//该物体的宽度
		private int width;

		/// <summary>
		/// Pool of label views; AddMinimumCate reuses an inactive one before making a new instance.
		/// </summary>
		public List<AdaptiveLabelView> m_LabelViews;

		private int m_CurrentIndex = 0;

		// Use this for initialization
		void Start () {
			InitWidth ();
		}

		public void InitWidth(){
			Debuger.LogError ("InitWidth");
			// Example: a 600-wide rect with 20 padding on each side leaves a budget of 560.
			width = ( int )GetComponent<RectTransform> ().rect.width;
			width = width - m_HorizontalLayoutGroup.padding.right - m_HorizontalLayoutGroup.padding.left;
		}

		public void HideAllLabel(){
			// An exception is caught and logged with this object's name, and in that case the
			// budget is not reset.
			try{
				if(m_LabelViews == null)
					return;
				for(int i = 0 , length = m_LabelViews.Count ; i < length ; i++)
				{	
					m_LabelViews [ i ].gameObject.SetActive (false);
				}

				m_CurrentIndex = 0;

				InitWidth ();
			}catch(System.Exception){
					Debuger.LogError ("error: " + gameObject.name);
			}
		}


		/// <summary>
		/// Adds the mininum cate from cate data.
		/// </summary>
		/// <returns><c>true</c>, if mininum cate was added, <c>false</c> otherwise.</returns>
		/// <param name="_cate">MiniMum Cate data</param>
		public bool AddMinimumCate(MinimumCate _cate){
			GameObject item = null;
			for(int i = 0 , length = m_LabelViews.Count ;i < length ;  i++)
			{
				if (!m_LabelViews [ i ].gameObject.activeSelf) {
					item = m_LabelViews [ i ].gameObject;
					break;
				}
			}
			// A new instance joins the pool even if it is then rejected for lack of room.
			if (item == null) {
				item = GameObject.Instantiate (m_LabelInstance);

				item.SetActive (true);
				m_LabelViews.Add (item.GetComponent<AdaptiveLabelView> ());
			}


			item.SetActive (true);

			AdaptiveLabelView view = item.GetComponent<AdaptiveLabelView> ();
			if (view == null) {
				return false;
			}
			LabelData data = new LabelData () { isSeleted = false, content =  _cate.name , id =  _cate.id  };
			view.SetData (data);
			Debuger.Log ("Str: " + _cate.name +  " view.width: " + view.width + ", with:" + width);
			// The check is strict, so a label exactly as wide as the budget is rejected. For
			// example, with a budget of 560, "Sofa" measures 96 and spacing is 10, which leaves
			// 454.
			if (width > view.width ) {
				item.transform.SetParent ( transform , false);
				item.SetActive (true);
				width=  width - view.width - (int)m_HorizontalLayoutGroup.spacing;


				Debuger.LogError ("width : " + width);

				return true;
			} else {
				item.transform.SetParent (transform,false);
				item.SetActive (false);
				return false;
			}

		}

		/// <summary>
		/// This always creates a new instance with id "0", and it is not added to m_LabelViews.
		/// </summary>
		public bool addText(string _str){
			LabelData data = new LabelData () { isSeleted = false, content =  _str , id =  "0"  };
			GameObject item = GameObject.Instantiate (m_LabelInstance);
			AdaptiveLabelView view = item.GetComponent<AdaptiveLabelView> ();
			if (view == null) {
				Debuger.Log ("Str: " + _str +  " view is null!!! " );
				return false;
			}
			view.SetData (data);
			Debuger.Log ("Str: " + _str +  " view.width: " + view.width + ", with:" + width);
			if (width > view.width) {
				item.transform.parent = transform;
				item.SetActive (true);
				width=  width - view.width - (int)m_HorizontalLayoutGroup.spacing;

				return true;
			} else {
				return false;
			}
		}
	}


	
}
