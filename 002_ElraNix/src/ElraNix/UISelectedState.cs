/*
 * Base for selectable UI items, with an empty hook for subclasses and a link to their manager.
 */
using UnityEngine;

namespace ElraNix
{
	public class UISelectedState : MonoBehaviour 
	{
		public UISelectedManager manager;

		public virtual void setSelectedState(bool isSelected)
		{
		}
	}	
}
