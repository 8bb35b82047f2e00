/*
 * Forwards the text of a search InputField to whatever list UI m_UIInterface currently points at.
 * When editing ends, LoadData matches that target against a fixed set of list types in order,
 * passes the field's text as the search name, and reloads from page 0. A target that is null or of
 * no listed type only logs an error. Reset clears the field's text without reloading.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UiEffect;
using ElraNix;
using ElraNix.DataNotConfuser;

namespace ElraNix {
	public class InputSearchManager : VirtualSearchManager {

		public InputField m_InputField;

		public void Start() {
			m_InputField.onEndEdit.AddListener(OnEndEditor);
		}

		/// <summary>
		/// Reset this instance.
		/// </summary>
		public override void Reset ()
		{
			//搜索框归为空内容
			m_InputField.text = string.Empty;

		}

		/// <summary>
		/// Raises the end editor event.
		/// </summary>
		/// <param name="s">The string input by user.</param>
		public void OnEndEditor(string s) {

			Debuger.Log ("End Editor, s= " + s);

			// Runs on every end of editing, even when the text is empty or unchanged.
			LoadData ();

		}

		/// <summary>
		/// The checks use "is" and run in order, so a target matching several branches takes the
		/// first one; the generic VirtualListUI2&lt;HouseListData&gt; branch only receives targets
		/// not matched above it.
		/// </summary>
		public override void LoadData ()
		{
			if (m_UIInterface is HouseListUI) {

				HouseListUI _ui = m_UIInterface as HouseListUI;
				
				_ui.SetSearchName (m_InputField.text);
				
				_ui.loadData (0);

			} else if (m_UIInterface is DesignListUI) {

				DesignListUI _ui = m_UIInterface as DesignListUI;

				_ui.SetSearchName (m_InputField.text);

				_ui.loadData (0);
				
			} else if (m_UIInterface is MyDesignListUI) {

				MyDesignListUI _ui = m_UIInterface as MyDesignListUI;

				_ui.SetSearchName (m_InputField.text);

				_ui.loadData (0);

			} else if (m_UIInterface is FavorProductListUI2) {

				FavorProductListUI2 _ui = m_UIInterface as FavorProductListUI2;
				
				_ui.SetSearchName (m_InputField.text);
				
				_ui.loadData (0);

			} else if (m_UIInterface is FavorHouseListUI2) {

				FavorHouseListUI2 _ui = m_UIInterface as FavorHouseListUI2;
				
				_ui.SetSearchName (m_InputField.text);
				
				Debuger.LogError("搜索框里面的内容是： " + m_InputField.text);
				
				_ui.loadData (0);

			} else if (m_UIInterface is FavorDesignListUI2) {

				FavorDesignListUI2 _ui = m_UIInterface as FavorDesignListUI2;
				
				_ui.SetSearchName (m_InputField.text);
				
				_ui.loadData (0);
			} else if (m_UIInterface is VirtualListUI2<HouseListData>) {

				VirtualListUI2<HouseListData> _ui = m_UIInterface as VirtualListUI2<HouseListData>;

				_ui.SetSearchName (m_InputField.text);

				_ui.loadData (0);
			} else if (m_UIInterface is WorkListUI) {

				WorkListUI _ui = m_UIInterface as WorkListUI;

				_ui.SetSearchName (m_InputField.text);

				_ui.loadData (0);
			} else {
				Debuger.LogError("不能识别的数据，fix！");
			}
		}
	}


}
