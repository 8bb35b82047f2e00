/*
 * Abstract base for dialogs: each constructed dialog joins a static list, and each subclass
 * supplies WaitForDown for coroutines to yield on. Wait turns any predicate into a
 * CustomYieldInstruction that holds a coroutine while the predicate returns true.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace Assets.Plugins.GalbevelUI
{
    [AddComponentMenu("GalbevelUI/GalbevelUIDialog")]
    [RequireComponent(typeof(CanvasRenderer))]
    [RequireComponent(typeof(CanvasGroup))]
    public abstract class GalbevelUIDialog : GalbevelUIComponent
    {
        public abstract CustomYieldInstruction WaitForDown { get; }

        static List<GalbevelUIDialog> instantiates = new List<GalbevelUIDialog>();
        public GalbevelUIDialog()
        {
            instantiates.Add(this);
        }

        /// <summary>
        /// 注意此方法仅用于协程，大多数需求调用WaitForDown就可以
        /// </summary>
        public class Wait : CustomYieldInstruction
        {
            private Func<bool> testKeepWaiting;
            public Wait(Func<bool> testKeepWaiting)
            {
                this.testKeepWaiting = testKeepWaiting;
            }

            public override bool keepWaiting
            {
                get
                {
                    // Unity reads keepWaiting once per frame while a coroutine yields on it, so
                    // the predicate runs every frame.
                    return this.testKeepWaiting();
                }
            }
        }


    }
}
