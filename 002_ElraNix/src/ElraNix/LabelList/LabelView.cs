/*
 * Base label cell for EnhancedScroller that keeps the LabelData passed to SetData for subclasses.
 */
namespace ElraNix.LabelList
{
	using UnityEngine;
	using EnhancedUI;
	using EnhancedUI.EnhancedScroller;
	
	public class LabelView : EnhancedScrollerCellView {
		protected LabelData data;

		public virtual void SetData(LabelData _data){
			this.data = _data;
		}
	}
}
