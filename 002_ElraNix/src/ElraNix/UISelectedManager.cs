/*
 * Tracks one selected UISelectedState. Choosing a different one tells only the previous state to
 * deselect, while the new one is stored without being notified.
 */
using UnityEngine;

namespace ElraNix
{
	public class UISelectedManager : MonoBehaviour 
	{
		public virtual void setCurrentSelectedState(UISelectedState _state)
		{
			if (currentSelectedState==_state) 
			{
				return;			
			}



			if (currentSelectedState!=null) 
			{
				currentSelectedState.setSelectedState (false);
			}
			currentSelectedState = _state;
		}



		private UISelectedState currentSelectedState;
	}
	
}
