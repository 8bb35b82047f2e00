using ElraNix.DataNotConfuser;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ElraNix
{
    /// <summary>
    /// Switches the right panel between its start page, search page and favourites page.
    /// </summary>
    public class RightPanelManager : UIInterface
    {
        [SerializeField]
        private Button mSearchHouseBtn;

        [SerializeField]
        private Button mMyFavorButton;

        [SerializeField]
        private GameObject mInitPage;
        [SerializeField]
        private GameObject mSearchPage;
        [SerializeField]
        private GameObject mFavorPage;


        public void Start()
        {
            mSearchHouseBtn.onClick.AddListener(OnClickSearchButton);
            mMyFavorButton.onClick.AddListener(OnClickMyFavorButton);
        }

        /// <summary>
        /// Left empty: this panel takes no data.
        /// </summary>
        public override void setUIData(UIData _data)
        {
        }

        /// <summary>
        /// The search page replaces the start page.
        /// </summary>
        private void OnClickSearchButton()
        {
            mSearchPage.SetActive(true);
            mInitPage.SetActive(false);
        }


        /// <summary>
        /// The favourites page is shown without hiding the start page.
        /// </summary>
        private void OnClickMyFavorButton()
        {
            mFavorPage.SetActive(true);
        }
    }
}
