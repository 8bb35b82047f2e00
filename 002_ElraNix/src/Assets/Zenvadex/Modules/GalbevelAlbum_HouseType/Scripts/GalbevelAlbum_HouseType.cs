using UnityEngine;
using UnityEngine.EventSystems;
using LitJson;


namespace Assets.Zenvadex.Modules.GalbevelAlbum_HouseType.Scripts
{
    /// <summary>
    /// Empty component; Init, Start and Update do nothing.
    /// </summary>
    public class GalbevelAlbum_HouseType : MonoBehaviour
    {
        static GalbevelAlbum_HouseType instance = null;

        public static void Init()
        {

        }


        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
