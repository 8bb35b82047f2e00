/*
 * Zooms the mini-map by changing its camera height on scroll-wheel events over this UI element,
 * keeping the height strictly between the map's minimum and maximum.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Zenvadex.Modules.GalbevelMinMap.Scripts
{
    public class MouseWheelScale : MonoBehaviour, IScrollHandler
    {

        public bl_MiniMap minmap;

        public void OnScroll(PointerEventData eventData)
        {
            print("dt=" + eventData.scrollDelta);
            if (minmap != null)
            {
                // Scrolling up (positive y) lowers the height. A step that would reach or pass a
                // limit is dropped whole: from 9.5 with a maximum of 10, a step of +1 is ignored.
                float dt = -eventData.scrollDelta.y;

                if (minmap.DefaultHeight + dt < minmap.maxHeight && minmap.DefaultHeight + dt > minmap.minHeight)
                {
                    minmap.DefaultHeight += dt;
                }
            }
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
