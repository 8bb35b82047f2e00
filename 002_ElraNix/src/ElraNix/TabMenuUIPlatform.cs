/*
 * Shows the category panel while at least one toggle in menuList is on and hides it once all of
 * them are off. Each non-null toggle calls TriggerFilterMenu on every change. That method ignores
 * the value it is passed and checks the whole list again.
 */
namespace ElraNix {
    using UnityEngine;

    using System.Collections.Generic;

    using UnityEngine.UI;

    public class TabMenuUIPlatform : MonoBehaviour
    {
        [SerializeField] private List<Toggle> menuList = new List<Toggle>();
        [SerializeField] private GameObject panelCategory;
        // Use this for initialization
        private void Start()
        {
            foreach (Toggle toggle in menuList)
            {
                if (toggle != null)
                    toggle.onValueChanged.AddListener(TriggerFilterMenu);
            }
        }
        private void TriggerFilterMenu(bool _isOn)
        {
            Debuger.Log("TriggerFilterMenu : " + _isOn);
            bool _anyOn = false;
            foreach (Toggle toggle in menuList)
            {
                if (toggle.isOn)
                {
                    _anyOn = true;
                }
            }
            panelCategory.SetActive(_anyOn);
        }
    }
}
