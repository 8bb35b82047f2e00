using UnityEngine.UI;

namespace ElraNix.DataNotConfuser
{
	/// <summary>
	/// One picture of a DoubleDataView or SomeDataView row: its name and its icon.
	/// </summary>
	public class PictureDataView : GalbevelView
	{
		public ImageLoader icon;
		public Text nameText;

		public override void SetData (UIData _data)
		{
			if (_data is PictureData) 
			{
				PictureData picture = (PictureData)_data;
				nameText.text = picture.productName;
				icon.loadImage (picture.productIconUrl);
			}
		}
	}
}
