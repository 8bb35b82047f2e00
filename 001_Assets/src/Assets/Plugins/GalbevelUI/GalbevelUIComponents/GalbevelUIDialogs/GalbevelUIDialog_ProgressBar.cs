/*
 * Progress-bar dialog whose only member, WaitForDown, returns a Wait that keeps a yielding
 * coroutine suspended for as long as Visitable reads true.
 */
using Assets.Plugins.GalbevelUI.GalbevelUIComponents;
using UnityEngine;

namespace Assets.Plugins.GalbevelUI.GalbevelUIComponents.GalbevelUIDialogs
{
    [AddComponentMenu("GalbevelUI/GalbevelUIDialog/ProgressBar")]
    
    public partial class GalbevelUIDialog_ProgressBar : GalbevelUIDialog
    {
        /// <summary>
        /// Waits while the dialog is shown.
        /// </summary>
        public override CustomYieldInstruction WaitForDown
        {
            get
            {
                return new Wait(() => Visitable);
            }
        }
    }
}
