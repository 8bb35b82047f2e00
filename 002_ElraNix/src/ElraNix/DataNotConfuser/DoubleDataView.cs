/*
 * Fills a fixed set of child views from a DoubleData item list, showing one child per item and
 * hiding the rest; any other data type is ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using ElraNix.DataNotConfuser;

namespace ElraNix.DataNotConfuser
{
	public class DoubleDataView : GalbevelView 
	{
		public List<GalbevelView> double_view_list;

		public override void SetData (UIData _data)
		{
			if (_data is DoubleData) 
			{
				DoubleData double_data = (DoubleData)_data;
				// list count
				int list_count = double_view_list.Count;
				int data_list_count = double_data.data_list.Count;
				// For example, with 3 views and 2 items, views 0 and 1 are shown and filled and
				// view 2 is hidden; items beyond the view count get no view.
				for (int i = 0; i < list_count; i++) 
				{
					// draw first view
					if (i<data_list_count) {
						double_view_list [i].gameObject.SetActive (true);
						double_view_list [i].SetData (double_data.data_list [i]);				
					} else {
						// if index > count
						double_view_list [i].gameObject.SetActive (false);
					}
				}
			}
		}
	}	
}
