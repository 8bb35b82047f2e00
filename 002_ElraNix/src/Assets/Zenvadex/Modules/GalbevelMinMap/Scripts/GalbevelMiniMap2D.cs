/*
 * Fits a mini-map camera's height to the current room. On each scene load raised by the house
 * design manager, it reads the scene's bird-view top objects, moves them to the "Top" layer and
 * turns off their box colliders. It then sets the map height from the largest bounding-box extent,
 * clamped to the map's limits, and points the map at the main camera. lastPreSceneManager records
 * which scene manager was last handled, so this work runs once per manager instance.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using ElraNix;
using ElraNix.Pack;

namespace Assets.Zenvadex.Modules.GalbevelMinMap.Scripts
{
    /// <summary>
    /// Bird's-eye mini-map controller. It sizes the map camera height from the room's top objects
    /// each time a scene loads. The last instance to wake is the one reachable through instance.
    /// </summary>
    public class GalbevelMiniMap2D : MonoBehaviour
    {
        public static GalbevelMiniMap2D instance = null;

        public bl_MiniMap minmap;
        PreSceneManager lastPreSceneManager;

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        void Awake()
        {
            instance = this;
            // Subscribing here requires HouseDesignManager.instance to be set before this object
            // wakes.
            HouseDesignManager.instance.OnLoadSceneEvent += Instance_OnLoadSceneEvent;
        }

        // Use this for initialization
        void Start()
        {
            // This replaces any value assigned to minmap in the inspector with the first
            // bl_MiniMap found among the children.
            minmap = transform.GetComponentInChildren<bl_MiniMap>();
        }


        /// <summary>
        /// 加载场景
        /// </summary>
        private void Instance_OnLoadSceneEvent(object sender, System.EventArgs e)
        {
            Debuger.Log("加载场景***********************");
            UpdateSceneDataToMap();
            if (minmap != null)
            {
                minmap.SetTarget(Camera.main.gameObject);
            }
        }

        public bool UpdateSceneDataToMap()
        {
            // Nothing is updated when there is no scene manager, no top objects or no house.
            if (!PreSceneManager.instance || PreSceneManager.instance.birdViewTops.Count <= 0 || !PreSceneManager.instance.House)
            {
                Debuger.LogError("未发现鸟瞰对象or未设置房间吊顶");
                return false;
            }

            // A repeated load with the same scene manager instance skips the layer, collider and
            // height work entirely.
            if (PreSceneManager.instance != lastPreSceneManager)
            {
                lastPreSceneManager = PreSceneManager.instance;

                float maxExtent = 0;
                foreach (var item in PreSceneManager.instance.birdViewTops)
                {
                    item.ForEach(t =>
                    {
                        t.layer = LayerMask.NameToLayer("Top");
                        var size = t.GetBoundsIncludeChildren().size;
                        // maxExtent ends as the largest single extent across all tops, e.g. tops of
                        // 6x3x4 and 8x3x5 give 8.
                        maxExtent = Mathf.Max(maxExtent, size.x, size.y, size.z);

                        Debuger.Log("包围盒 尺寸=" + size);
                    });
                }

                foreach (var item in PreSceneManager.instance.birdViewTops)
                {
                    var clr = item.GetComponent<BoxCollider>();

                    if(clr!=null)
                    {
                        clr.enabled = false;
                    }
                    
                }

                if (minmap != null)
                {
                    // The height is 0.8 of the largest extent: an extent of 8 gives 6.4, which is
                    // then clamped into the range from minHeight to maxHeight.
                    minmap.DefaultHeight = maxExtent * 0.8f;
                    Debuger.Log("设置小地图 摄像机  高度（取景范围）=" + maxExtent * 0.8f);

                    if (minmap.DefaultHeight < minmap.minHeight)
                    {
                        minmap.DefaultHeight = minmap.minHeight;
                    }
                    if (minmap.DefaultHeight > minmap.maxHeight)
                    {
                        minmap.DefaultHeight = minmap.maxHeight;
                    }
                }
            }
            return false;
        }

    }
}
