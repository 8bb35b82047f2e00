// Stand-in for the MaterialUI plugin's ToastManager: a "Toast" object with its message under a canvas, one at a time, for a fixed stretch of game time.
using UnityEngine;
using UnityEngine.UI;

namespace MaterialUI
{
    public static class ToastManager
    {
        /// <summary>How long a toast stays, in seconds of game time.</summary>
        public const float DefaultDuration = 2f;

        public static void Show(string content)
        {
            PopupQueue.Show("Toast", parent =>
            {
                var panel = MaterialScreen.Panel("Toast", parent);
                panel.gameObject.AddComponent<Image>().color = new Color(0.2f, 0.2f, 0.2f, 1f);
                MaterialScreen.Label("Text", panel, content, 16, Color.white);
                return panel.gameObject;
            }, DefaultDuration);
        }
    }
}
