/*
 * Cell view for product pictures: SetData loads the thumbnail and rebinds the click handler, which
 * sends the full image URL to ProductDetailsUI when one exists.
 */
namespace ElraNix.ImageList
{
	using UnityEngine;
	using UnityEngine.UI;
	using EnhancedUI;
	using EnhancedUI.EnhancedScroller;

	public class ProductListImageView : BaseImageView
	{
		public ImageLoader loader;
		public Button iconButton;

		public override void SetData (BaseImageData _data)
		{
			base.SetData (_data);

			// Expects a ProductListImageData entry; any other type makes the cast null.
			loader.loadImage ( ((_data as ProductListImageData).iconUrl) );

			setClickAndDisplayImage ();
		}

		private void setClickAndDisplayImage(){
			iconButton.onClick.RemoveAllListeners();
			iconButton.onClick.AddListener (displayImage);
		}



		/// <summary>
		/// Displays the image.
		/// </summary>
		private void displayImage(){
			Debuger.Log ("displayImage1 ProductListImageView");
			if(ProductDetailsUI.instance != null){
				ProductDetailsUI.instance.setDisplayImage ((data as ProductListImageData).imageUrl);
			}
		}
	}
}
