/*
 * Data for a product picture cell: thumbnail URL and full image URL.
 */
namespace ElraNix.ImageList
{
	using UnityEngine;

	public class ProductListImageData : BaseImageData
	{
		public string iconUrl;
		public string imageUrl;
	}
}
