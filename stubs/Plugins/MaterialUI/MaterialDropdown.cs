// Stand-in for the MaterialUI plugin's MaterialDropdown: a click opens a list of option buttons on the canvas; picking one closes it, and a new pick sets currentlySelected and raises onItemSelected.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MaterialUI
{
    public class MaterialDropdown : MonoBehaviour, IPointerClickHandler
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }
        [Serializable] public class MaterialDropdownEvent : UnityEvent<int> { }

        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        /// <summary>The picked option's index; -1 for none.</summary>
        [SerializeField] int m_CurrentlySelected = -1;
        /// <summary>Where the picked option's text is shown, if anywhere.</summary>
        [SerializeField] Text m_ButtonTextContent;
        [SerializeField] MaterialDropdownEvent m_OnItemSelected = new MaterialDropdownEvent();
        GameObject m_List;

        public List<OptionData> options { get { return m_Options; } set { m_Options = value ?? new List<OptionData>(); } }
        public Text buttonTextContent { get { return m_ButtonTextContent; } set { m_ButtonTextContent = value; } }
        public MaterialDropdownEvent onItemSelected { get { return m_OnItemSelected; } set { m_OnItemSelected = value; } }
        public bool isExpanded { get { return m_List != null && m_List.activeSelf; } }

        /// <summary>Setting it raises nothing: callers set -1 so that the next pick of the same option counts as new.</summary>
        public int currentlySelected
        {
            get { return m_CurrentlySelected; }
            set { m_CurrentlySelected = value; ShowSelected(); }
        }

        /// <summary>Opens the list: an object "DropdownList" on top of the root canvas with one "DropdownItem" button an option.</summary>
        public void Show()
        {
            if (isExpanded || !isActiveAndEnabled) return;
            var canvas = GetComponentInParent<Canvas>();
            var parent = canvas != null ? canvas.rootCanvas.transform : MaterialScreen.FindCanvas().transform;
            m_List = MaterialScreen.Panel("DropdownList", parent).gameObject;
            for (int i = 0; i < m_Options.Count; i++)
            {
                int index = i;
                MaterialScreen.Button("DropdownItem", m_List.transform, m_Options[i].text, () => Select(index));
            }
        }

        public void Hide()
        {
            MaterialScreen.Close(m_List);
            m_List = null;
        }

        /// <summary>A pick from the list: it closes, and a pick other than the current one selects it and raises onItemSelected.</summary>
        public void Select(int index)
        {
            Hide();
            if (index < 0 || index >= m_Options.Count || index == m_CurrentlySelected) return;
            m_CurrentlySelected = index;
            ShowSelected();
            m_OnItemSelected.Invoke(index);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isExpanded) Hide(); else Show();
        }

        void ShowSelected()
        {
            if (m_ButtonTextContent != null && m_CurrentlySelected >= 0 && m_CurrentlySelected < m_Options.Count)
                m_ButtonTextContent.text = m_Options[m_CurrentlySelected].text;
        }

        void Start() { ShowSelected(); }
        void OnDisable() { Hide(); }
        void OnDestroy() { Hide(); }
    }
}
