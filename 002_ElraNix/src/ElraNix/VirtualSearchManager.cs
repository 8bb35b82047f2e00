/*
 * Base search manager that stores its UIInterface; LoadData logs an error unless it is overridden.
 */
using UnityEngine;

namespace ElraNix
{
	public class VirtualSearchManager : MonoBehaviour 
	{
		public UIInterface m_UIInterface;

		public virtual void SetUIInterface(UIInterface _ui)
		{
			m_UIInterface = _ui;
		}

		public virtual void Reset()
		{
		}

		public virtual void LoadData()
		{
			Debuger.LogError("Not implemented!");
		}
	}
}
