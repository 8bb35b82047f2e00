using Assets.Plugins.GalbevelUI.GalbevelUIComponents;
using Assets.Scripts.GameFramework_3;
using UnityEngine;

namespace Assets.Plugins.GalbevelUI.GalbevelUIComponents.GalbevelUIDialogs
{
    [AddComponentMenu("GalbevelUI/GalbevelUIDialog/ProgressBar")]
    
    public partial class GalbevelUIDialog_ProgressBar : GalbevelUIDialog
    {
    }
}
