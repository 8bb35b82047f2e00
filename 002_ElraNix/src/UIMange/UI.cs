/*
 * Base class for world-space panels. show maps to the GameObject's active state. The placement
 * helpers put the panel at a point or beside an object and turn it to the camera's yaw.
 */
using UnityEngine;

namespace UIMange
{
    public class UI : MonoBehaviour
    {
        public bool show
        {
            get
            {
                // Reads false while a parent is inactive, even if the object itself is active.
                return gameObject.activeInHierarchy;
            }
            set
            {
                gameObject.SetActive(value);
            }
        }
        protected void UpdateRotation()
        {
            Vector3 angle = new Vector3(0, MainCamera.mainCamera.transform.eulerAngles.y, 0);
            transform.eulerAngles = angle;
        }
            /// <summary>
            /// 显示在某处
            /// </summary>
            /// <param name="pos">要显示的位置</param>
		public void ShowOnPos(Vector3 pos)
        {
            show = true;
            gameObject.transform.position = pos;
            // Only yaw is copied, so the panel stays upright while facing the viewer's direction.
            Vector3 angle = new Vector3(0, MainCamera.mainCamera.transform.eulerAngles.y, 0);
            transform.eulerAngles = angle;

        }
        /// <summary>
        /// 显示在物体位置前且朝向视线，需要物体本身有碰撞器，若无则添加BoxCollider
        /// </summary>
        /// <param name="obj"></param>
        public void ShowWithLookAt(GameObject obj)
        {
            // The collider supplies the object's center and height, so one is added when missing.
            BoxCollider boxC = obj.GetComponent<BoxCollider>();
            if (!boxC)
            {
                boxC = obj.AddComponent<BoxCollider>();

            }

            // Starts at the collider center, moves 0.5 to the camera's right and up by half the
            // collider height, then 0.5 toward the camera.
            Vector3 pos = obj.transform.position + boxC.center;
            pos += MainCamera.mainCamera.transform.right * 0.5f;
            pos += MainCamera.mainCamera.transform.up * boxC.size.y * 0.5f;
            pos += (MainCamera.mainCamera.transform.position - pos).normalized * 0.5f;
            ShowOnPos(pos);
        }
    }
}
