/*
 * Open-file dialog state: the current directory, the listed file paths and the selected ones, plus
 * a WaitForDown that holds a coroutine for as long as Visitable reads true.
 */
using Assets.Plugins.GalbevelUI.GalbevelUIComponents;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Plugins.GalbevelUI.GalbevelUIComponents.GalbevelUIDialogs
{
    [AddComponentMenu("GalbevelUI/GalbevelUIDialog/OpenFile")]
    public partial class GalbevelUIDialog_OpenFile : GalbevelUIDialog
    {

        private DirectoryInfo currentDirectory;

        private List<string> filePaths = new List<string>();
        private List<string> selectedFilePaths = new List<string>();

        /// <summary>
        /// Waits while the dialog is shown.
        /// </summary>
        public override CustomYieldInstruction WaitForDown
        {
            get
            {
                // A fresh Wait is built on each read, and it polls Visitable whenever Unity checks
                // it.
                return new Wait(() => Visitable);
            }
        }

    }
}
