/*
 * Label record with a selected flag, text and id, with both strings defaulting to empty; the
 * numbered subclasses add no members.
 */
namespace ElraNix.LabelList
{
	using UnityEngine;
	using EnhancedUI;
	using EnhancedUI.EnhancedScroller;
	
	public class LabelData {
		public bool isSeleted;

		public string content = string.Empty;

		public string id = string.Empty;

	}

	public class LabelData2 : LabelData{

	}

	public class LabelData3 : LabelData{

	}

	public class LabelData4 : LabelData{

	}

	public class LabelData5 : LabelData{

	}

	
}
