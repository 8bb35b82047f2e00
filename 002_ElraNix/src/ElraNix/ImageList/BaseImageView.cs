/*
 * Base cell view for the image lists; SetData stores the entry so subclasses can read it later.
 */
namespace ElraNix.ImageList
{
	using UnityEngine;
	using UnityEngine.UI;
	using EnhancedUI.EnhancedScroller;
	using EnhancedUI;

	public class BaseImageView : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView 
	{

		protected BaseImageData data;

		public virtual void SetData (BaseImageData _data)
		{
			this.data = _data;
		}
	}
	
}
