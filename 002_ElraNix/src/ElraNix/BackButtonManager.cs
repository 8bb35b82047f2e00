using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using ElraNix;
using ElraNix.DataNotConfuser;

namespace ElraNix {
	/// <summary>
	/// Back button that closes the first active object in objlist, so list order sets which panel
	/// closes first.
	/// </summary>
	public class BackButtonManager : MonoBehaviour {

		[SerializeField]
		Button m_GoBackButton;

		[SerializeField]
		List<GameObject> objlist = new List<GameObject>();

		// Use this for initialization
		void Start () {
			m_GoBackButton.onClick.AddListener (OnClickGoBack);
		}

		/// <summary>
		/// Raises the click go back event.
		/// </summary>
		void OnClickGoBack()
		{
			int i = objlist.Count;
			if (i == 0) {
				return;
			}
			// Only one object closes per click; if none is active the click does nothing.
			for (int j = 0; j < i; j++) {
				if(objlist[j].activeSelf) {
					objlist[j].SetActive(false);
					return;
				}
			}
		}
		
		// Update is called once per frame
		void Update () {
		
		}
	}
}
