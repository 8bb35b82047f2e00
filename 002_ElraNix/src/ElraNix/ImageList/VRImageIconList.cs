/*
 * Thumbnail strip for a house's panorama images, built on the same EnhancedScroller pattern as
 * ImageIconList. Each setDataList rebuilds the shared _data list and reloads, and the delegate
 * methods return counts, heights and bound cells. Server data yields isVR entries, so clicking an
 * ImageView cell opens the image through UIManager.SetVRImage, and loading also shows the first
 * panorama at once. Every entry is drawn with ImageViewPrefab.
 */
namespace ElraNix.ImageList
{
	using UnityEngine;
	using UnityEngine.UI;
	using System.Collections.Generic;
	using EnhancedUI.EnhancedScroller;
	using EnhancedUI;
	using ElraNix.DataNotConfuser;

	public class VRImageIconList : MonoBehaviour ,IEnhancedScrollerDelegate {
		
		private SmallList<BaseImageData> _data;

		public EnhancedScroller scroller;

		public EnhancedScrollerCellView ImageViewPrefab;

		[SerializeField]
		private Button m_CloseButton;


		void Start(){
			scroller.Delegate = this;
			// Needs UIManager.instance to exist by Start; the close button then calls its
			// QuitFullView.
			m_CloseButton.onClick.AddListener (UIManager.instance.QuitFullView);
		}

		/// <summary>
		/// From server
		/// </summary>
		/// <param name="_housedata2">Housedata2.</param>
		public void setDataList(HouseDetailsData2 _housedata2 , HouseInfoType _type = HouseInfoType.House){
			if (_data != null) {
				_data.Clear ();
			} else {
				_data = new SmallList<BaseImageData> ();
			}

			// As in the other lists, an empty source clears the list and reloads it empty.
			if (_housedata2.house_img_panorama == null) {
				scroller.ReloadData ();
				return;
			}
			if (_housedata2.house_img_panorama.Count == 0) {
				scroller.ReloadData ();
				return;
			}

			// As in ImageIconList, only the Work type yields deletable entries.
			bool  isWork = false;
			if (_type == HouseInfoType.Work) {
				isWork = true;
			}


			int length = _housedata2.house_img_panorama.Count;
			_data.Add (new ImageData () {
				iconUrl =  UrlManager.GetImageUrl(_housedata2.house_img_panorama[0].panorama_img_small),
				imageUrl = UrlManager.GetImageUrl(_housedata2.house_img_panorama[0].panorama_img),
				isVR = true , isCover = true , CanBeDeleted = isWork , id = _housedata2.house_img_panorama[0].panoram_id
			});

			// The first panorama is opened as the VR image as soon as data arrives, before the
			// other entries are added or the scroller reloads.
			UIManager.instance.SetVRImage (UrlManager.GetImageUrl (_housedata2.house_img_panorama [0].panorama_img));

			for(int i = 1;i < length; i++){
				_data.Add (new ImageData () {
					iconUrl =  UrlManager.GetImageUrl(_housedata2.house_img_panorama[i].panorama_img_small),
					imageUrl =  UrlManager.GetImageUrl(_housedata2.house_img_panorama[i].panorama_img),
					isVR = true , isCover = false, CanBeDeleted = isWork , id = _housedata2.house_img_panorama[i].panoram_id
				});
			}

			scroller.ReloadData ();
		}


		/// <summary>
		/// From Local
		/// </summary>
		/// <param name="_covericon">封面图标</param>
		/// <param name="_coverimage">封面图片</param>
		/// <param name="_iconlist">图标列表</param>
		/// <param name="_imagelist">图片列表</param>
		public void setDataList(string _covericon , string _coverimage , List<string> _iconlist , List<string> _imagelist , bool _isVR = false){
			// The cover is added only when both URLs are non-null, and list icons equal to the
			// cover icon are skipped; _imagelist must be at least as long as _iconlist.
			if (_data != null) {
				_data.Clear ();
			} else {
				_data = new SmallList<BaseImageData> ();
			}

			if (_covericon != null && _coverimage != null) {
				_data.Add (new ImageData () {
					iconUrl = _covericon, imageUrl = _coverimage, isVR = _isVR, isCover = true
				});
			}


			for (int i = 0,length = _iconlist.Count; i < length; i++) {
				if (_iconlist [ i ].Equals (_covericon)) {
					//为了效果可以看出来，这里就不面对面比较了
					continue;
				}
				_data.Add (new ImageData () {
					iconUrl = _iconlist[i], imageUrl = _imagelist[i], isVR = _isVR , isCover = false
				});

			}

			scroller.ReloadData();
		}

		/// <summary>
		/// These entries are 158 tall but still use ImageViewPrefab, whose SetData hides the delete
		/// button and loads their icon.
		/// </summary>
		public void setDataList(List<string> _iconlist , List<string> _imagelist ){
			if (_data != null) {
				_data.Clear ();
			} else {
				_data = new SmallList<BaseImageData> ();
			}

			for (int i = 0,length = _iconlist.Count; i < length; i++) {
				_data.Add (new ProductListImageData () {
					iconUrl = _iconlist[i], imageUrl = _imagelist[i]
				});
			}

			scroller.ReloadData ();
		}

		public void RemoveImageData(ImageData _imageData){

		}



		#region implemented abstract members of IEnhancedScrollerDelegate

		public int GetNumberOfCells (EnhancedScroller scroller)
		{
			if (_data == null) {
				return 0;
			}
			return _data.Count;
		}

		public float GetCellViewSize (EnhancedScroller scroller, int dataIndex)
		{
			if (_data [dataIndex] is ImageData) {
				return 170;
			} else if (_data [dataIndex] is ProductListImageData) {
				return 158;
			}
			//默认情况
			return 170;
		}

		/// <summary>
		/// Every entry type gets a cell from ImageViewPrefab; ImageView.SetData then branches on
		/// the entry type.
		/// </summary>
		public EnhancedScrollerCellView GetCellView (EnhancedScroller scroller, int dataIndex, int cellIndex)
		{
			BaseImageView imageView;
			if (_data[dataIndex] is ImageData) {
				imageView = scroller.GetCellView (ImageViewPrefab) as ImageView;
			} else {
				imageView = scroller.GetCellView (ImageViewPrefab) as ImageView;
			}

			imageView.gameObject.SetActive (true);
			imageView.SetData (_data [dataIndex]);
			return imageView;
		}

		#endregion
	}
}
