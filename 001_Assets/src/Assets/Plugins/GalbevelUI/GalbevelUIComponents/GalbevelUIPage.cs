/*
 * Page panel whose static Create returns null and whose virtual Show and Hide have empty bodies
 * for derived pages to override.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Plugins.GalbevelUI.GalbevelUIComponents
{
    [AddComponentMenu("GalbevelUI/GalbevelUIPage")]
    public class GalbevelUIPage : GalbevelUIPanel
    {
        public static GalbevelUIComponent Create(GalbevelUIWindow parent)
        {
            return null;
        }

        public virtual void Hide()
        {
        }

        public virtual void Show()
        {
        }
    }

}
