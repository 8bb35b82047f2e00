/*
 * Plain records behind image cells: ImageData holds icon and image URLs with VR, cover and
 * deletable flags plus an id, and RightEffectImageData holds a URL with an id.
 */
namespace ElraNix.ImageList
{
	using UnityEngine;

	public class BaseImageData{
		public BaseImageData(){

		}
	}

	public class ImageData : BaseImageData
	{
		public string iconUrl;
		public string imageUrl;

		//是否为VR
		public bool isVR;
		//是否为简介图
		public bool isCover;

		public bool CanBeDeleted;

		public string id;
	}

	public class RightEffectImageData : BaseImageData
	{
		public string url;
		public string id;
	}
}
