/*
 * Small info panel showing one sprite. It registers the static instance, hides itself in Awake and
 * turns each frame to the camera's yaw.
 */
using UIMange;
using UnityEngine;
using UnityEngine.UI;

namespace UIMange
{
    public class UIFurnitureInfo : UI
    {
        public static UIFurnitureInfo instance;
        public Image m_ImgInfo;

        void Awake()
        {
            instance = this;
            gameObject.SetActive(false);
        }
        void Update()
        {
            UpdateRotation();
        }
        public void ShowInfo(Sprite info)
        {
            m_ImgInfo.sprite = info;
        }
    }
}
