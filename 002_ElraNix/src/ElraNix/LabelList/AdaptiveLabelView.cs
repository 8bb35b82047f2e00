/*
 * Selectable category label whose width is estimated from its text; a click makes it the single
 * selected label in ProductListUI and restarts the product search with its id.
 */
namespace ElraNix.LabelList
{
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.EventSystems;
	using EnhancedUI;
	using EnhancedUI.EnhancedScroller;
	
	public class AdaptiveLabelView : LabelView {
		public Text text;

		public Button buttonThis;

		/// <summary>
		/// 非选中颜色
		/// </summary>
		public Color m_NotSelectedColor;

		/// <summary>
		/// 选中颜色
		/// </summary>
		public Color m_SelectedColor;

		public int width;


		public override void SetData (LabelData _data)
		{
			
			base.SetData (_data);

			text.text = _data.content;
			this.data = _data;

			buttonThis.onClick.RemoveAllListeners ();
			buttonThis.onClick.AddListener (changeSearch);

			if (_data.isSeleted) {
				text.color = m_SelectedColor;
			} else {
				text.color = m_NotSelectedColor;
			}
				
			    
			Debuger.Log ("Str: " + _data.content + " , length = " + System.Text.Encoding.Default.GetBytes (_data.content.Trim ()).Length +
				" string length : " + _data.content.Length);

			// Uses a fixed 24 units per character, so "Sofa" gives 96; AdaptiveLabelContainer
			// compares this against its remaining width.
			width = _data.content.Length * 24;

		}

		/// <summary>
		/// 搜索选项变动
		/// </summary>
		public void changeSearch(){
			if (ProductListUI.instance != null) {
				
				// The previous selection is released first so only one label shows the selected
				// colour; clicking the current label releases and reselects it.
				if (ProductListUI.instance.m_SelectedAdaptiveLabelView != null) {
					ProductListUI.instance.m_SelectedAdaptiveLabelView.ReleaseSelectedState ();
				}

				ProductListUI.instance.m_SelectedAdaptiveLabelView = this;
				ProductListUI.instance.setSearchStyle (data.id);
				// The search name is cleared so the category alone drives the reload through
				// loadData(0).
				ProductListUI.instance.SetSearchName (string.Empty);
				this.data.isSeleted = true;
				text.color = m_SelectedColor;
				ProductListUI.instance.loadData (0);
				ProductCategoryUI.HideDisplayMore ();
			}
		}

		public void ReleaseSelectedState(){
			Debuger.LogError("Release: " + this.data.content);
			text.color = m_NotSelectedColor;
			this.data.isSeleted = false;
		}
	}
}
