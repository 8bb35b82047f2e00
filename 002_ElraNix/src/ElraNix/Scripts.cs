/*
 * Holds two UI helpers. SomeDataView spreads a SomeData list over its child views, and
 * FavorStateSetting shows a favorite or not-favorite icon and label. The parameterless
 * setFavorState flips the stored flag, so a button can be bound to it to toggle.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using System.IO;
using ElraNix;
using ElraNix.DataNotConfuser;
using DG.Tweening;

namespace ElraNix {
	/// <summary>
	/// Fills a fixed pool of child views from a data list; views past the data count are hidden, so
	/// at most galbevel_view_list.Count items ever show.
	/// </summary>
	public class SomeDataView  : GalbevelView {

		public List<GalbevelView> galbevel_view_list;

		public SomeDataView() {
		}

		public override void SetData(UIData _data) {
			// Data of any other type is ignored, and the views keep their previous state.
			if (_data is SomeData) {
				SomeData data = _data as SomeData;

				int view_count = galbevel_view_list.Count;
				int data_count = data.data_list.Count;
				// Example: 5 views and 3 items show views 0 to 2 filled with items 0 to 2 and hide
				// views 3 and 4; with 7 items, items 5 and 6 are never shown.
				for (int i = 0; i < view_count; i++) {
					if (i < data_count) {
						galbevel_view_list[i].gameObject.SetActive(true);
						galbevel_view_list[i].SetData(data.data_list[i]);
					}
					else {
						galbevel_view_list[i].gameObject.SetActive(false);
					}
				}
			}
		}
	}
}


public class FavorStateSetting : MonoBehaviour {


	[SerializeField]
	Image favorImage;

	[SerializeField]
	Text favorText;

	[SerializeField]
	Texture2D isFavorTexture;
	[SerializeField]
	Texture2D notFavorTexture;

	[SerializeField]
	string isFavorString;
	[SerializeField]
	string notFavorString;

	public bool isFavor;

	public void setFavorState()
	{	
		setFavorState (!isFavor);
	}
	public void setFavorState(bool _isfavor)
	{
		if (_isfavor) {
			isFavor = _isfavor;

			if(favorImage != null) {
				// A new sprite is built from the whole texture, pivoted at its center, on each
				// call.
				favorImage.sprite = Sprite.Create(isFavorTexture, new Rect(0, 0, isFavorTexture.width, isFavorTexture.height), new Vector2(0.5f, 0.5f));
			}
			if (favorText != null) {
				favorText.text = isFavorString;
			}
		} else {
			isFavor = _isfavor;
			if(favorImage != null) {
				favorImage.sprite = Sprite.Create(notFavorTexture, new Rect(0, 0, notFavorTexture.width, notFavorTexture.height), new Vector2(0.5f, 0.5f));
			}

			if (favorText != null) {
				favorText.text = notFavorString;
			}
		}
	}
}
