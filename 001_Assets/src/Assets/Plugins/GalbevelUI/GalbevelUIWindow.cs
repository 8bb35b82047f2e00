/*
 * Base window component with empty Show, Hide, Close and Open methods, the first two virtual, plus
 * a static instance registry kept up to date by the constructor and OnDestroy.
 */
using Assets.Plugins.GalbevelUI.GalbevelUIComponents;
using Assets.Plugins.GalbevelUI.GalbevelUIComponents.GalbevelUIDialogs;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;


namespace Assets.Plugins.GalbevelUI
{
    [AddComponentMenu("GalbevelUI/GalbevelUIWindow")]
    [RequireComponent(typeof(Canvas), typeof(CanvasGroup))]
    public class GalbevelUIWindow : GalbevelUIComponent
    {
        /// <summary>
        /// Every constructed window is added here and leaves the static list when it is destroyed.
        /// </summary>
        static List<GalbevelUIWindow> instantiates = new List<GalbevelUIWindow>();
        public GalbevelUIWindow()
        {
            instantiates.Add(this);
        }

        void OnDestroy()
        {
            instantiates.Remove(this);
        }


        public virtual void Hide()
        {
        }

        public virtual void Show()
        {
        }

        /// <summary>
        /// Close and Open are not virtual, so derived windows cannot override them, and calling
        /// them does nothing.
        /// </summary>
        public void Close()
        {

        }

        public void Open()
        {

        }

    }
}
