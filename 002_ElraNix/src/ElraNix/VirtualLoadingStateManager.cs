/*
 * Base class with empty virtual hooks for a download address and a loading-state display, for
 * subclasses to override.
 */
using ElraNix.DataNotConfuser;
using UnityEngine;

namespace ElraNix
{
	public class VirtualLoadingStateManager : MonoBehaviour 
	{
		public virtual void setDownloadaAddress(string _code,string _abs_url)
		{
		}

		public virtual void SetLoadingStateUI(LoadingState _state)
		{
		}
	}
}
