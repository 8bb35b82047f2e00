/*
 * Shows a favorite or not-favorite look on optional Image, VectorImage and Text targets, skipping
 * each one that is unassigned. Compared with FavorStateSetting it adds tint colors and a
 * color-only mode when no texture is set. It also has methods that activate or deactivate its own
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ElraNix;
using ElraNix.DataNotConfuser;
using MaterialUI;

public class FavorStateSetting2 : MonoBehaviour {

	[SerializeField]
	Image favorImage;
	[SerializeField]
	VectorImage favorVectorImage;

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

	[SerializeField]
	Color mFavorColor;
	[SerializeField]
	Color mNotFavorColor;

	public bool isFavor;

	/// <summary>
	/// Toggles the stored flag, e.g. with isFavor true this calls setFavorState(false) and applies
	/// the not-favorite look.
	/// </summary>
	public void setFavorState()
	{	
		setFavorState (!isFavor);
	}
	public void setFavorState(bool _isfavor)
	{
		if (_isfavor) {
			isFavor = _isfavor;

			if(favorImage != null) {
				// With no texture only the color changes and the Image keeps its current sprite,
				// so a tint-only setup works.
				if(isFavorTexture == null) {
					favorImage.color = mFavorColor;
				} else {
					favorImage.sprite = Sprite.Create(isFavorTexture, new Rect(0, 0, isFavorTexture.width, isFavorTexture.height), new Vector2(0.5f, 0.5f));
					// The tint is applied after the sprite is replaced, so it colors the new
					// sprite.
					favorImage.color = mFavorColor;
				}

			}

			if(favorVectorImage != null)
			{
				favorVectorImage.color = mFavorColor;
			}

			if (favorText != null) {
				favorText.text = isFavorString;
			}
		} else {
			isFavor = _isfavor;
			if(favorImage != null) {
				if(notFavorTexture == null) {
					favorImage.color = mNotFavorColor;
				} else {
					favorImage.sprite = Sprite.Create(notFavorTexture, new Rect(0, 0, notFavorTexture.width, notFavorTexture.height), new Vector2(0.5f, 0.5f));
					favorImage.color = mNotFavorColor;
				}
			}


			if(favorVectorImage != null)
			{
				favorVectorImage.color = mNotFavorColor;
			}

			if (favorText != null) {
				favorText.text = notFavorString;
			}
		}
	}


	/// <summary>
	/// Actives the game object.
	/// </summary>
	public void ActiveGameObject() {
		this.gameObject.SetActive (true);
	}

	/// <summary>
	/// Disactives the game object.
	/// </summary>
	public void DisactiveGameObject() {
		this.gameObject.SetActive (false);
	}
}
