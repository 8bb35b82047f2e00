// Stand-in for the MaterialUI plugin's DialogManager and dialogs: alert and linear-progress dialogs built as uGUI objects under a canvas, answered by clicking their buttons.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MaterialUI
{
    /// <summary>A dialog on the screen: an object "Dialog" with children "Title", "Icon", "Body" and its controls.</summary>
    public abstract class MaterialDialog : MonoBehaviour
    {
        public void Hide() { if (this != null) MaterialScreen.Close(gameObject); }
    }

    public class DialogAlert : MaterialDialog
    {
        internal Action onAffirmative, onDismissive;

        /// <summary>The dialog closes, then the caller's action runs.</summary>
        public void AffirmativeButtonClicked()
        {
            Hide();
            if (onAffirmative != null) onAffirmative();
        }

        public void DismissiveButtonClicked()
        {
            Hide();
            if (onDismissive != null) onDismissive();
        }
    }

    public class DialogProgress : MaterialDialog
    {
        [SerializeField] LinearProgressIndicator m_ProgressIndicator;
        public LinearProgressIndicator progressIndicator { get { return m_ProgressIndicator; } internal set { m_ProgressIndicator = value; } }
    }

    public static class DialogManager
    {
        /// <summary>An alert with one "OK" button that only closes it.</summary>
        public static void ShowAlert(string bodyText, string titleText, VectorImageData icon)
        {
            ShowAlert(bodyText, null, "OK", titleText, icon, null, null);
        }

        /// <summary>An alert with an affirmative button and, when its text is given, a dismissive one; each closes the dialog and runs its action.</summary>
        public static void ShowAlert(string bodyText, Action onAffirmativeButtonClicked, string affirmativeButtonText, string titleText,
            VectorImageData icon, Action onDismissiveButtonClicked, string dismissiveButtonText)
        {
            var root = NewDialog(titleText, icon, bodyText);
            var dialog = root.gameObject.AddComponent<DialogAlert>();
            dialog.onAffirmative = onAffirmativeButtonClicked;
            dialog.onDismissive = onDismissiveButtonClicked;
            MaterialScreen.Button("AffirmativeButton", root, string.IsNullOrEmpty(affirmativeButtonText) ? "OK" : affirmativeButtonText, dialog.AffirmativeButtonClicked);
            if (!string.IsNullOrEmpty(dismissiveButtonText))
                MaterialScreen.Button("DismissiveButton", root, dismissiveButtonText, dialog.DismissiveButtonClicked);
        }

        /// <summary>A dialog with a linear progress bar and no buttons; the caller hides it when the work is done.</summary>
        public static DialogProgress ShowProgressLinear(string bodyText, string titleText, VectorImageData icon, bool startStationaryAtZero = true)
        {
            var root = NewDialog(titleText, icon, bodyText);
            var dialog = root.gameObject.AddComponent<DialogProgress>();
            var indicator = MaterialScreen.Panel("ProgressIndicator", root).gameObject.AddComponent<LinearProgressIndicator>();
            if (startStationaryAtZero) indicator.SetProgress(0, false);
            else indicator.StartIndeterminate();
            dialog.progressIndicator = indicator;
            return dialog;
        }

        static RectTransform NewDialog(string titleText, VectorImageData icon, string bodyText)
        {
            var root = MaterialScreen.Panel("Dialog", MaterialScreen.FindCanvas().transform);
            root.gameObject.AddComponent<Image>().color = Color.white;
            var title = MaterialScreen.Label("Title", root, titleText, 24, new Color(0, 0, 0, 0.87f));
            if (string.IsNullOrEmpty(titleText)) title.gameObject.SetActive(false);
            if (icon != null) MaterialScreen.Panel("Icon", root).gameObject.AddComponent<VectorImage>().vectorImageData = icon;
            MaterialScreen.Label("Body", root, bodyText, 16, new Color(0, 0, 0, 0.54f));
            return root;
        }
    }
}
