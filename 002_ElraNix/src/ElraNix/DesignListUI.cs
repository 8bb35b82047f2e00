/*
 * A paged list of house designs whose data URL comes from UrlManager; Awake keeps the most recent
 * instance in a static field.
 */
using ElraNix.DataNotConfuser;
using UnityEngine.UI;
using UnityEngine;
using ElraNix;


namespace ElraNix {
    public class DesignListUI : VirtualListUI<HouseListData> {
        public static DesignListUI instance;
        public DesignListUI() { }

        public void Awake() {
            instance = this;
        }
		
        public override string getLoadUrl() {
            return UrlManager.GetDesignListUrl();
        }

    }
}
