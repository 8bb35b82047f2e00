/*
 * Label that keeps its text in the value bag and copies it into a serialized Text view each time
 * Text is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Plugins.GalbevelUI.GalbevelUIComponents
{
    [AddComponentMenu("GalbevelUI/GalbevelUILabel")]
    public class GalbevelUILabel : GalbevelUIComponent
    {
        [SerializeField]
        private Text textView;
        public string Text
        {
            get
            {
                return (string)this["Text"];
            }

            set
            {
                this["Text"] = value;

                MainThread.Invok(() => {
                    UpdateUI();
                });
            }
        }

        public override void UpdateUI()
        {
            base.UpdateUI();
            // Unlike the button, there is no null check, so textView must be assigned in the
            // inspector.
            textView.text = Text;
        }
    }
}
