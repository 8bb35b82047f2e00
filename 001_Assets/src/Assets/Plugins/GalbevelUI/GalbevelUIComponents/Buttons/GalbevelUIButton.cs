/*
 * Three button variants built on the value bag. The continuous button raises an event on every
 * frame while it is held. The progress button stores a float. The switch mirrors a Toggle and
 * reports its changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Plugins.GalbevelUI.GalbevelUIComponents.Buttons
{
    using System;

    [AddComponentMenu("GalbevelUI/GalbevelUIButtons/Continuous")]
    public class GalbevelUIButton_Continuous : GalbevelUIButton
    {
        [field: NonSerialized]
        public event EventHandler OnPointerContinueClickEvent;

        public override void Init()
        {
            base.Init();
            this.Pressdown = false;
        }

        /// <summary>
        /// Alias for the inherited IsPointerDowning, so the base OnPointerDown and OnPointerUp turn
        /// it on and off.
        /// </summary>
        public bool Pressdown
        {
            get
            {
                return IsPointerDowning;
            }
            set
            {
                IsPointerDowning = value;
            }
        }

        /// <summary>
        /// Fires once per frame while held, so the count depends on frame rate; holding for 0.5 s
        /// at 60 fps gives about 30 events.
        /// </summary>
        public override void Update()
        {
            if (Pressdown)
            {
                if (OnPointerContinueClickEvent != null)
                {
                    OnPointerContinueClickEvent(this, EventArgs.Empty);
                }
            }
        }
    }

}

namespace Assets.Plugins.GalbevelUI.GalbevelUIComponents.Buttons
{
    [AddComponentMenu("GalbevelUI/GalbevelUIButtons/Progress")]
    /// <summary>
    /// 带有进度设置的按钮
    /// </summary>
    public class GalbevelUIButton_Progress : GalbevelUIButton
    {
        public float Progress
        {
            get
            {
                // Unboxing a missing key (null) to float throws, so Progress must be set before it
                // is read.
                return (float)this["Progress"];
            }
            set
            {
                this["Progress"] = value;
            }
        }
    }
}

namespace Assets.Plugins.GalbevelUI.GalbevelUIComponents.Buttons
{
    using System;

    [AddComponentMenu("GalbevelUI/GalbevelUIButtons/Switch")]
    [RequireComponent(typeof(Toggle))]
    public class GalbevelUIButton_Switch : GalbevelUIButton
    {
        private Toggle toggle;

        [field: NonSerialized]
        public event EventHandler OnValueChangedEvent;

        public override void Init()
        {
            base.Init();
            // Seeds the bag with false; toggle is not assigned yet, so the null check in UpdateUI
            // covers an UpdateUI that runs before the next line.
            this.IsOn = false;

            toggle = GetComponent<Toggle>();

            toggle.onValueChanged.AddListener((value)=> {
                // Writes the bag directly instead of using the IsOn setter, so a change made
                // through the toggle does not queue an UpdateUI that writes back to the toggle.
                this["IsOn"] = value;
                if (OnValueChangedEvent != null)
                {
                    OnValueChangedEvent(this, EventArgs.Empty);
                }
            });
        }

        public bool? IsOn
        {
            get
            {
                return (bool?)this["IsOn"];
            }
            set
            {
                this["IsOn"] = value;

                MainThread.Invok(()=> {
                    UpdateUI();
                });


            }
        }

        public override void UpdateUI()
        {
            base.UpdateUI();

            if (toggle!=null)
            {
                // A null IsOn is shown as off.
                toggle.isOn = IsOn??false;
            }
        }
    }
}
