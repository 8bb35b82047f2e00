/*
 * Message box with OK, No and Cancel buttons. A click hides it, sets result to true, false or
 * null, and sets isDown; WaitForDown lets a coroutine wait for that. ShowDefaultDialog reuses one
 * shared box, created on first use, and resets its text and answer before showing it.
 * CreateNewDialog builds a separate box but neither shows it nor resets its state. Clicks are
 * handled only after Init has subscribed the buttons.
 */
using Assets.Plugins.GalbevelUI.GalbevelUIComponents;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Plugins.GalbevelUI.GalbevelUIDialogs
{
    [AddComponentMenu("GalbevelUI/GalbevelUIDialog/Message")]    
    public class GalbevelUIDialog_MessageBox : GalbevelUIDialog 
    {
        /// <summary>
        /// The shared box for ShowDefaultDialog. Unity's == also reports a destroyed object as
        /// null, so a destroyed box is created again.
        /// </summary>
        static GalbevelUIDialog_MessageBox g_messagebox = null;

        public Text uimessage;
        public Text uitytle;

        public string Message
        {
            get
            {
                return uimessage.text;
            }

            set
            {
                uimessage.text = value;
            }
        }

        public string Tytle
        {
            get
            {
                return uitytle.text;
            }

            set
            {
                uitytle.text = value;
            }
        }

        public GalbevelUIButton bu_ok;
        public GalbevelUIButton bu_no;
        public GalbevelUIButton bu_cancel;

        public override CustomYieldInstruction WaitForDown
        {
            get
            {
                return 
                    new Wait(() =>
                    {
                        // The coroutine resumes once a button has set isDown, and result then
                        // holds the answer.
                        return !isDown;
                    });
            }
        }

        public override void Init()
        {
            base.Init();
            bu_ok.OnPointerClickEvent += Bu_ok_OnPointerClickEvent;
            bu_no.OnPointerClickEvent += Bu_no_OnPointerClickEvent;
            bu_cancel.OnPointerClickEvent += Bu_cancel_OnPointerClickEvent;
        }

        private void Bu_cancel_OnPointerClickEvent(object sender, EventArgs e)
        {
            Hide(0, null);

            // Null sets Cancel apart from an explicit No.
            result = null;
            isDown = true;
        }

        public bool isDown = false;
        public bool? result = null;
        private void Bu_no_OnPointerClickEvent(object sender, EventArgs e)
        {
            Hide(0, null);

            result = false;
            isDown = true;
        }

        private void Bu_ok_OnPointerClickEvent(object sender, EventArgs e)
        {
            Hide(0, null);

            result = true;
            isDown = true;
        }

        public static GalbevelUIDialog_MessageBox CreateNewDialog(string message, string tytle)
        {
            var msg = GalbevelUI.Create<GalbevelUIDialog_MessageBox>(null, string.Empty);

            msg.Message = message;
            msg.Tytle = tytle;

            return msg;
        }

        public static GalbevelUIDialog_MessageBox ShowDefaultDialog(string message, string tytle)
        {
            //初始化首选对话框
            if (g_messagebox == null)
            {
                g_messagebox = GalbevelUI.Create<GalbevelUIDialog_MessageBox>(null, string.Empty);
            }

            g_messagebox.Message = message;
            g_messagebox.Tytle = tytle;
            // The shared box keeps its last answer, so without this reset WaitForDown would end at
            // once.
            g_messagebox.isDown = false;
            g_messagebox.result = null;

            g_messagebox.Show(0, null);

            return g_messagebox;
        }
    }
}
