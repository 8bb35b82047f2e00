/*
 * Toggles two right-sidebar panels, the mini-map and the house-type album, each with an enter
 * button shown only while its panel is hidden. Start wires up the buttons and hides everything.
 * InitForSceneLoaded opens the mini-map and closes the album, leaving only the album's enter
 * button visible. InitForSceneExited and the exit button hide all four.
 */
using UnityEngine;
using UnityEngine.UI;

using ElraNix;

using ElraNix.DataNotConfuser;
using Assets.Plugins.GalbevelObjectPlacement.Scripts.Targets;

namespace Assets.Zenvadex.Modules.GalbevelUI2.Scripts
{
    public class GalbevelUI2_Sidebar_Right : MonoBehaviour
    {
        public static GalbevelUI2_Sidebar_Right instance = null;

        public UnityEngine.UI.Button button_exit;

        public UnityEngine.UI.Button button_minmap_enter;
        public UnityEngine.UI.Button button_album_hosetype_enter;

        public UnityEngine.UI.Button button_minmap_exit;
        public UnityEngine.UI.Button button_album_hosetype_exit;

        public RectTransform minmap;
        public RectTransform album_hosetype;

        // Use this for initialization
        void Start()
        {
            // instance is set in Start, so other scripts reading it before the first frame see
            // null.
            instance = this;

            InitForSceneExited();

            // The exit button only resets this sidebar's panels and buttons.
            button_exit.onClick.AddListener(() =>
              {
                  InitForSceneExited();
              });

            button_minmap_enter.onClick.AddListener(() =>
            {
                minmap.gameObject.SetActive(true);
                button_minmap_enter.gameObject.SetActive(false);
            });

            button_album_hosetype_enter.onClick.AddListener(() =>
            {
                album_hosetype.gameObject.SetActive(true);
                button_album_hosetype_enter.gameObject.SetActive(false);
            });

            button_minmap_exit.onClick.AddListener(() =>
            {
                minmap.gameObject.SetActive(false);
                button_minmap_enter.gameObject.SetActive(true);
            });

            button_album_hosetype_exit.onClick.AddListener(() =>
            {
                album_hosetype.gameObject.SetActive(false);
                button_album_hosetype_enter.gameObject.SetActive(true);
            });
        }


        /// <summary>
        /// The mini-map opens with its enter button hidden, matching the state that its own enter
        /// button would produce.
        /// </summary>
        public void InitForSceneLoaded()
        {
            button_minmap_enter.gameObject.SetActive(false);
            button_album_hosetype_enter.gameObject.SetActive(true);

            minmap.gameObject.SetActive(true);
            album_hosetype.gameObject.SetActive(false);
        }

        public void InitForSceneExited()
        {
            // In this state neither enter button shows, so neither panel can be reopened until
            // InitForSceneLoaded runs.
            button_minmap_enter.gameObject.SetActive(false);
            button_album_hosetype_enter.gameObject.SetActive(false);

            minmap.gameObject.SetActive(false);
            album_hosetype.gameObject.SetActive(false);
        }
    }

}
