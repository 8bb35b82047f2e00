/*
 * Label cell that shows text coloured by its selected state and, on click, hands its data to the
 * owning MutipleLabels.
 */
namespace ElraNix.LabelList
{
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.EventSystems;
	using EnhancedUI;
	using EnhancedUI.EnhancedScroller;
	
	public class LabelViewInstance : LabelView {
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

		public MutipleLabels m_MutipleLabels;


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

		}

		/// <summary>
		/// 搜索选项变动
		/// </summary>
		public void changeSearch(){
			// Does nothing until a holder is set in the inspector or by SetMutipleLabelsHolder,
			// and it does not change the colour itself.
			if (m_MutipleLabels != null) {	
				m_MutipleLabels.SetSelectedData (data);
			}
		}

		public void SetMutipleLabelsHolder(MutipleLabels _labels){
			m_MutipleLabels = _labels;
		}

	}
}
