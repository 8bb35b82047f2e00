/*
 * Moves the player on a double click on the mini-map image. The click point is turned into a
 * viewport point of the mini-map camera, and a ray is cast into the scene from there. The main
 * camera's parent then moves to the hit's X and Z and keeps its own height. lastClick carries the
 * time of the previous click from one call to the next.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;
using ElraNix;

namespace Assets.Zenvadex.Modules.GalbevelMinMap.Scripts
{
    public class TransferToTargetLocation : MonoBehaviour, IPointerClickHandler
    {

        private RectTransform rectTransform;
        public Camera minmapcamera;

        /// <summary>
        /// Null means there is no pending first click.
        /// </summary>
        DateTime? lastClick = null;

        /// <summary>
        /// Seconds within which a second click counts as a double click.
        /// </summary>
        private float DoubleClickTime = 0.2f;

        private Ray debugray;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (lastClick != null)
            {
                // A second click that comes later than DoubleClickTime falls through and becomes
                // the new first click.
                if ((DateTime.Now - lastClick.Value).TotalSeconds < DoubleClickTime)
                {
                    // The double click is used up: a third quick click starts a new pair.
                    lastClick = null;
                    //双击了   

                    var mousePoint = eventData.pressPosition;

                    print("mousePoint=" + mousePoint);
                    print("minmapImage.rectTransform.InverseTransformPoint=" + this.rectTransform.InverseTransformPoint(new Vector3(mousePoint.x, mousePoint.y)));
                    // The local point is measured from the rect's pivot. Dividing by the size and
                    // adding 0.5 gives 0 to 1 viewport coordinates when the pivot is centred: on a
                    // 200x200 rect, local (50, -100) becomes (0.25, -0.5) and then (0.75, 0).
                    Vector2 localPoint = this.rectTransform.InverseTransformPoint(new Vector3(mousePoint.x, mousePoint.y));
                    Vector2 size = rectTransform.rect.size;
                    print("size=" + size);
                    var mousePoint2 = new Vector3(localPoint.x / size.x, localPoint.y / size.y);

                    print("mousePoint2=" + mousePoint2);

                    var endpoint = mousePoint2 + new Vector3(.5f, .5f, .5f);

                    var ray = minmapcamera.ViewportPointToRay(endpoint);

                    print("Ray=" + ray.origin + "  " + ray.direction);

                    debugray = ray;

                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit, 99999))
                    {
                        print("双击了  目标地点为=" + hit.point);
                        var cam = Camera.main;
                        // The camera's parent is moved, not the camera, so when the camera has no
                        // parent nothing moves.
                        var transferTarget = cam.transform.parent;
                        if (transferTarget != null)
                        {
                            var pos = transferTarget.position;
                            pos.x = hit.point.x;
                            pos.z = hit.point.z;
                            transferTarget.position = pos;
                        }
                        else
                        {
                            print("没有指定目标 无法移动");
                        }
                    }
                    return;

                }
            }
            lastClick = DateTime.Now;
        }

       

        private void Start()
        {
            rectTransform = GetComponent<RectTransform>();
        }
        private void Update()
        {

        }
    }
}
