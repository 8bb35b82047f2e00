/*
 * Feeds image thumbnails to an EnhancedScroller. Each setDataList overload empties the one shared
 * _data list, refills it from house effect images, product pictures or URL lists, and then calls
 * ReloadData. The scroller reads the list back through GetNumberOfCells, GetCellViewSize and
 * GetCellView. These pick the cell prefab and height from each entry's runtime type: ImageData
 * uses ImageViewPrefab at 170, and ProductListImageData uses ProductImageViewPrefab at 158.
 */
namespace ElraNix.ImageList
{
	using UnityEngine;
	using System.Collections.Generic;
	using EnhancedUI.EnhancedScroller;
	using EnhancedUI;
	using ElraNix.DataNotConfuser;

	public enum HouseInfoType {
		Work,
		House,
		Design
	};

	public class ImageIconList : MonoBehaviour ,IEnhancedScrollerDelegate {
		
		/// <summary>
		/// Shared by every overload and callback; it stays null until the first setDataList, which
		/// GetNumberOfCells counts as zero cells.
		/// </summary>
		private SmallList<BaseImageData> _data;

		public EnhancedScroller scroller;

		public EnhancedScrollerCellView ImageViewPrefab;
		public EnhancedScrollerCellView ProductImageViewPrefab;

		void Start(){
			scroller.Delegate = this;
		}

		/// <summary>
		/// From server
		/// </summary>
		/// <param name="_housedata2">Housedata2.</param>
		public void setDataList(HouseDetailsData2 _housedata2 , HouseInfoType _type = HouseInfoType.House){
			// Reuses the list rather than allocating, so old entries are gone before any early
			// return below.
			if (_data != null) {
				_data.Clear ();
			} else {
				_data = new SmallList<BaseImageData> ();
			}

			// On empty input the scroller is reloaded with the empty list before the return.
			if (_housedata2.house_img_effect == null) {
				scroller.ReloadData ();
				return;
			}
			if (_housedata2.house_img_effect.Count == 0) {
				scroller.ReloadData ();
				return;
			}

			// Only the Work type makes entries deletable; House and Design leave the delete button
			// hidden in ImageView.
			bool  isWork = false;
			if (_type == HouseInfoType.Work) {
				isWork = true;
			}


			// The first effect is added outside the loop as the cover. For example, three effects
			// from a Work house give three deletable entries, and only index 0 has isCover true.
			int length = _housedata2.house_img_effect.Count;
			_data.Add (new ImageData () {
				iconUrl =  UrlManager.GetImageUrl(_housedata2.house_img_effect[0].effect_img_small),
				imageUrl =  UrlManager.GetImageUrl(_housedata2.house_img_effect[0].effect_img_big),
				isVR = false , isCover = true , CanBeDeleted = isWork, id = _housedata2.house_img_effect[0].effect_id
			});
			for(int i = 1;i < length; i++){
				_data.Add (new ImageData () {
					iconUrl =  UrlManager.GetImageUrl(_housedata2.house_img_effect[i].effect_img_small),
					imageUrl =  UrlManager.GetImageUrl(_housedata2.house_img_effect[i].effect_img_big),
					isVR = false , isCover = false, CanBeDeleted = isWork , id = _housedata2.house_img_effect[i].effect_id
				});
			}

			scroller.ReloadData ();
		}

		/// <summary>
		/// Builds entries from product pictures using mall image URLs; these carry no id, and all
		/// are built with isCover true.
		/// </summary>
		public void setDataList(ProductDetailsBaseData _productDetailsBaseData,HouseInfoType _type = HouseInfoType.House)
		{
			
			if (_data != null) {
				_data.Clear ();
			} else {
				_data = new SmallList<BaseImageData> ();
			}

			if (_productDetailsBaseData.goods_pictures == null) {
				scroller.ReloadData ();
				return;
			}
			if (_productDetailsBaseData.goods_pictures.Count == 0) {
				scroller.ReloadData ();
				return;
			}
			int length = _productDetailsBaseData.goods_pictures.Count;

			bool  isWork = false;
			if (_type == HouseInfoType.Work) {
				isWork = true;
			}

			_data.Add (new ImageData () {
				iconUrl =  UrlManager.GetMallImageUrl (_productDetailsBaseData.goods_pictures [0].thumb_url ),
				imageUrl =  UrlManager.GetMallImageUrl (_productDetailsBaseData.goods_pictures[0].img_url ),
				isVR = false , isCover = true , CanBeDeleted = isWork
			});
			for(int i = 1;i < length; i++){
				_data.Add (new ImageData () {
					iconUrl =  UrlManager.GetMallImageUrl (_productDetailsBaseData.goods_pictures[i].thumb_url ),
					imageUrl =  UrlManager.GetMallImageUrl (_productDetailsBaseData.goods_pictures[i].img_url ),
					isVR = false , isCover = true , CanBeDeleted = isWork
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
			// URLs are used as given, without UrlManager; the cover is added only when both its
			// icon and image are non-null.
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


			// _imagelist is read at the same index, so it needs at least as many items as
			// _iconlist. Icons equal to _covericon are skipped so the cover is not listed twice,
			// and with a null _covericon nothing is skipped.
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
		/// ProductListImageData entries get ProductImageViewPrefab and a height of 158; icons and
		/// images are paired by index.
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
		/// The scroller returns a recycled or new cell of the chosen prefab, so the cell is rebound
		/// on every call to drop any earlier entry.
		/// </summary>
		public EnhancedScrollerCellView GetCellView (EnhancedScroller scroller, int dataIndex, int cellIndex)
		{
			BaseImageView imageView;
			if (_data[dataIndex] is ImageData) {
				imageView = scroller.GetCellView (ImageViewPrefab) as ImageView;
			} else if (_data [dataIndex] is ProductListImageData) {
				imageView = scroller.GetCellView (ProductImageViewPrefab) as ProductListImageView;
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
