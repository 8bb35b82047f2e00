/*
 * An empty GalbevelUIComponent subclass, shown in the Add Component menu.
 */
using UnityEngine;

namespace Assets.Plugins.GalbevelUI.GalbevelUIComponents
{
    [AddComponentMenu("GalbevelUI/GalbevelUIPanel")]
    public class GalbevelUIPanel : GalbevelUIComponent
    {
    }
}
