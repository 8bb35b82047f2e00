/*
 * Cell view that shows an entry's icon through an ImageLoader and routes clicks to the detail
 * screens. SetData loads the icon and shows the delete button only for ImageData with
 * CanBeDeleted, then rebinds both listeners. Clicking the icon opens the full image as VR through
 * UIManager, in HomeDetailsUI, or in ProductDetailsUI for product pictures.
 */
namespace ElraNix.ImageList
{
	using UnityEngine;
	using UnityEngine.UI;
	using EnhancedUI;
	using EnhancedUI.EnhancedScroller;
	
	public class ImageView : BaseImageView 
	{
		public ImageLoader loader;
		public Button iconButton;

		public Button m_OnHoverDeleteButton;

		public override void SetData (BaseImageData _data)
		{
			base.SetData (_data);

			if (_data is ImageData) {
				gameObject.SetActive (true);

				loader.loadImage (((_data as ImageData).iconUrl));

				//动态控制是否能删除
				if ((_data as ImageData).CanBeDeleted) {
					m_OnHoverDeleteButton.gameObject.SetActive (true);
				} else {
					m_OnHoverDeleteButton.gameObject.SetActive (false);
				}
			} else if (_data is ProductListImageData) {
				m_OnHoverDeleteButton.gameObject.SetActive (false);
				loader.loadImage (((_data as ProductListImageData).iconUrl));
			}

			setClickAndDisplayImage ();
		}

		private void setClickAndDisplayImage(){
			// Listeners are cleared first because the scroller reuses cells; otherwise each rebind
			// would stack another handler.
			iconButton.onClick.RemoveAllListeners();
			iconButton.onClick.AddListener (displayImage);

			m_OnHoverDeleteButton.onClick.RemoveAllListeners ();
			m_OnHoverDeleteButton.onClick.AddListener (OnClickRemoveImage);
		}


		/// <summary>
		/// Displays the image.
		/// </summary>
		private void displayImage(){
			if (data is ImageData) {
				if ((data as ImageData).isVR) {
					UIManager.instance.SetVRImage ((data as ImageData).imageUrl);


				} else if (HomeDetailsUI.instance != null) {
					Debuger.Log ("displayImage2");
					HomeDetailsUI.instance.setDisplayImage ((data as ImageData).imageUrl , (data as ImageData).id );
				}
			} else if (data is ProductListImageData && ProductDetailsUI.instance != null) {
				Debuger.Log ("displayImage with ProductDetails.UI");
				ProductDetailsUI.instance.setDisplayImage ((data as ProductListImageData).imageUrl);
			}
		}



		/// <summary>
		/// Passes the entry's id to HomeDetailsUI for removal; the button is shown only for
		/// ImageData entries.
		/// </summary>
		private void OnClickRemoveImage(){
			if (HomeDetailsUI.instance != null) {
				HomeDetailsUI.instance.RemoveEffectImage ((data as ImageData).id);
			}
		}
	}
	
}
