// Stand-in for the MaterialUI plugin's SnackbarManager: a "Snackbar" object with its message (and an action button when named) under a canvas, one at a time, each for its duration of game time.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MaterialUI
{
    public static class SnackbarManager
    {
        public static void Show(string content, float duration, Color panelColor, Color textColor, int fontSize, string actionName, Action onActionButtonClicked)
        {
            PopupQueue.Show("Snackbar", parent =>
            {
                var panel = MaterialScreen.Panel("Snackbar", parent);
                panel.gameObject.AddComponent<Image>().color = panelColor;
                MaterialScreen.Label("Text", panel, content, fontSize, textColor);
                if (!string.IsNullOrEmpty(actionName))
                    MaterialScreen.Button("ActionButton", panel, actionName, () =>
                    {
                        MaterialScreen.Close(panel.gameObject);
                        if (onActionButtonClicked != null) onActionButtonClicked();
                    });
                return panel.gameObject;
            }, duration);
        }
    }
}
