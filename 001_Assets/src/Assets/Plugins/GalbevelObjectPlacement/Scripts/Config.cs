/*
 * Holds global placement switches as static fields. Each public property combines its field with
 * whether shortcutKey (Left Control by default) is held, so those features act only while the key
 * is down. The key is polled through Input.GetKey on every read, never cached.
 */
using UnityEngine;

namespace Assets.Plugins.GalbevelObjectPlacement.Scripts
{
    public static class Config
    {
		/// <summary>
		/// 是否启用旋转对象时辅助旋转外的对象
		/// </summary>
		public static bool roaterToOthers=false;

        /// <summary>
        /// 快捷键
        /// </summary>
        public static KeyCode shortcutKey=KeyCode.LeftControl;

        /// <summary>
        /// 是否正在快捷键中
        /// </summary>
        public static bool IsShortcutKeying
        {
            get
            {
                return Input.GetKey(shortcutKey);
            }
        }

        /// <summary>
        /// 是否允许物体垂直手柄所在平面旋转
        /// </summary>
        public static bool roaterToUpOnNomel = true;

        /// <summary>
        /// 是否允许 物体垂直手柄所在平面旋转
        /// </summary>
        public static bool RoaterToUpOnNomel
        {
            get {
                // Both conditions must hold: with roaterToUpOnNomel true but the key released,
                // this reads false.
                return IsShortcutKeying && roaterToUpOnNomel;
            }
        }

        /// <summary>
        /// 是否辅助旋转外的对象
        /// </summary>
        public static bool RoaterToOthers
        {
            get
            {
                return IsShortcutKeying && roaterToOthers;
            }
        }

		/// <summary>
		/// 是否旋转时补正（使几何体能旋转）
		/// </summary>
		public static bool autoalignment=true;

        /// <summary>
        /// 是否补正（使几何体能旋转）
        /// </summary>
        public static bool Autoalignment
        {
            get
            {
                return IsShortcutKeying && autoalignment;
            }
        }
		/// <summary>
		/// 旋转补正的距离
		/// </summary>
		public static float autoalignment_distance=0.1f;
    }
}
