/*
 * Drives GalbevelUI components inside a Unity world that each test starts fresh with World.Start,
 * stepping frames or waiting on time so coroutines and animations can run. The tests cover a
 * message box answering through its buttons, a vertical list that shows only the rows in view and
 * recycles the others, a listview handing items to its display handler, the static registry of
 * windows, and the state and events of buttons and a label. Results are gathered through event
 * handlers or coroutines and checked after the frames have passed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Plugins.GalbevelUI;
using Assets.Plugins.GalbevelUI.GalbevelUIComponents;
using Assets.Plugins.GalbevelUI.GalbevelUIComponents.Buttons;
using Assets.Plugins.GalbevelUI.GalbevelUIDialogs;
using UnityEngine;
using Xunit;

namespace ElraNix.Tests
{
    /// <summary>
    /// An empty MonoBehaviour whose only job is to give the test a component to call StartCoroutine
    /// on, since coroutines run on a MonoBehaviour.
    /// </summary>
    public class CoroutineHost : MonoBehaviour { }

    public class GalbevelUITests
    {
        /// <summary>
        /// Waits until the box's WaitForDown finishes and then records its result, so the length of
        /// the answers list counts the boxes that have been answered so far.
        /// </summary>
        static IEnumerator AwaitAnswer(GalbevelUIDialog_MessageBox box, List<bool?> answers)
        {
            yield return box.WaitForDown;
            answers.Add(box.result);
        }

        [Fact]
        public void MessageBoxAnswersWithTheClickedButton()
        {
            World.Start();
            var host = new GameObject("host").AddComponent<CoroutineHost>();
            var answers = new List<bool?>();
            // Each pass opens a new box and answers it with one button, so the three answers
            // arrive in the order ok, no, cancel.
            foreach (var button in new[] { "ok", "no", "cancel" })
            {
                var box = GalbevelUIDialog_MessageBox.ShowDefaultDialog("Rotate to match?", "消息");
                Assert.Equal("Rotate to match?", box.Message);
                Assert.True(box.Visitable);
                host.StartCoroutine(AwaitAnswer(box, answers));
                World.Frames(3);
                // Before the click, the answer count must equal the button's position. For "no"
                // (position 1) only the answer from "ok" is in. This shows that three frames pass
                // without the coroutine recording anything until a button is pressed.
                Assert.Equal(answers.Count, new[] { "ok", "no", "cancel" }.ToList().IndexOf(button));
                World.Click("GalbevelUIDialog_MessageBox(Clone)/" + button);
                World.Frames(1);
                Assert.False(box.Visitable);
            }
            // The clicked buttons map to true for ok, false for no and null for cancel, which is
            // why the list holds nullable bools.
            Assert.Equal(new bool?[] { true, false, null }, answers);
        }

        [Fact]
        public void VerticalListShowsTheRowsOfTheScrollOffsetAndRecyclesTheRest()
        {
            World.Start();
            var list = Object.Instantiate(Resources.Load<GameObject>("Prefabs/TestList")).GetComponent<GalbevelUIListview_Vertical>();
            list.layoutDirection = GalbevelUIListview_Vertical.LayoutDirection.DownToUp;
            var shown = new SortedSet<int>();
            var rows = new Dictionary<int, GameObject>();
            int lowest = 0;
            list.OnItemDisplayEvent += (s, e) => { shown.Add(e.index); rows[e.index] = e.gameobj; lowest = System.Math.Min(lowest, e.index); };
            list.OnItemUndisplayEvent += (s, e) => shown.Remove(e.index);

            // The asserts imply rows at a 35 px pitch and 30 px tall in a 100 px view. At offset 0
            // the view covers 0..100: row 0 (0..30), row 1 (35..65) and row 2 (70..100) are shown,
            // while row 3 starts at 105 and is not.
            list.Count = 20;
            Assert.Equal(new[] { 0, 1, 2 }, shown);
            list.displayoffset = 80;
            list.UpdateUI();
            // 80..180: row 5 (175..205) shows its top 5 px
            Assert.Equal(new[] { 2, 3, 4, 5 }, shown);
            Assert.Equal(105f, rows[3].GetComponent<RectTransform>().anchoredPosition.y);
            // Only the four displayed rows remain under content, so undisplayed rows have been
            // taken out of it rather than kept as hidden children.
            Assert.Equal(4, list.content.childCount);

            list.displayoffset = 0;
            // Next scrolls by one row pitch over time. Half a second later the offset is 35, so
            // row 0 (0..30) is out of the 35..135 view and row 3 (105..135) has come into it.
            Assert.True(list.Next());
            World.Wait(0.5f);
            Assert.Equal(35f, list.displayoffset, 3);
            Assert.Equal(new[] { 1, 2, 3 }, shown);
            Assert.True(list.hasForward());

            // back to the top from the last row, the scroll passes the top by a step before it settles: no row before the first
            list.displayoffset = 665;
            list.Reset();
            World.Wait(0.5f);
            Assert.Equal(new[] { 0, 1, 2 }, shown);
            Assert.Equal(0, lowest);

            // Setting Count to zero undisplays every row and leaves content with no children.
            list.Count = 0;
            Assert.Empty(shown);
            Assert.Equal(0, list.content.childCount);
        }

        [Fact]
        public void AListviewHandsTheShownItemsIndexAndObjectToItsHandler()
        {
            World.Start();
            // A bare listview built in code, with a plain GameObject as its prefab and separate
            // cache and content transforms, so no prefab asset is involved.
            var list = new GameObject("list").AddComponent<GalbevelUIListview>();
            list.prefab = new GameObject("item");
            list.cache = new GameObject("cache").transform;
            list.content = new GameObject("content").transform;
            GalbevelUIListview.DisplayItemArgs shown = null;
            list.OnItemDisplayEvent += (s, e) => shown = e;
            // The display event carries the requested index and the instance made for it, and that
            // instance must be parented under content.
            list.ShowItemByIndex(2);
            Assert.Equal(2, shown.index);
            Assert.Same(list.content, shown.gameobj.transform.parent);
        }

        [Fact]
        public void ADestroyedWindowLeavesTheListOfWindows()
        {
            World.Start();
            var window = new GameObject("window").AddComponent<GalbevelUIWindow>();
            // Reads the private static registry through reflection. Holding the live list object
            // lets the same reference be checked again after the destroy.
            var windows = (List<GalbevelUIWindow>)typeof(GalbevelUIWindow).GetField("instantiates", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            Assert.Contains(windows, w => ReferenceEquals(w, window));
            Object.Destroy(window.gameObject);
            // Object.Destroy only takes effect at the end of the frame, so one frame is stepped
            // before the window is expected to have left the list.
            World.Frames(1);
            Assert.DoesNotContain(windows, w => ReferenceEquals(w, window));
        }

        [Fact]
        public void ButtonsAndLabelKeepTheirStateAndRaiseTheirEvents()
        {
            World.Start("TestControls");
            var ui = World.Find("TestControls");
            var repeat = ui.transform.Find("repeat").GetComponent<GalbevelUIButton_Continuous>();
            Assert.Equal("hold", repeat.Text);
            int fired = 0;
            repeat.OnPointerContinueClickEvent += (s, e) => fired++;
            UserActions.PointerDown(repeat.gameObject);
            World.Frames(4);
            UserActions.PointerUp(repeat.gameObject);
            World.Frames(4);
            // Holding the button for four frames fires four times, and the four frames after
            // release add none.
            Assert.Equal(4, fired);

            var progress = ui.transform.Find("progress").GetComponent<GalbevelUIButton_Progress>();
            progress.Progress = 0.25f;
            Assert.Equal(0.25f, progress.Progress);

            var sw = ui.transform.Find("switch").GetComponent<GalbevelUIButton_Switch>();
            int changes = 0;
            sw.OnValueChangedEvent += (s, e) => changes++;
            // A click flips the switch on and raises exactly one change event. Setting IsOn from
            // code must also reach the underlying Toggle.
            World.Click("TestControls/switch");
            Assert.True(sw.IsOn);
            Assert.Equal(1, changes);
            sw.IsOn = false;
            Assert.False(sw.GetComponent<UnityEngine.UI.Toggle>().isOn);
            // one without a text view
            var bare = new GameObject("bare").AddComponent<GalbevelUIButton_Switch>();
            // A switch with no text child must still accept IsOn and sync its Toggle without
            // logging an exception.
            bare.IsOn = true;
            World.Frames(2);
            Assert.True(bare.GetComponent<UnityEngine.UI.Toggle>().isOn);
            Assert.False(World.Logged("Exception"));

            var label = ui.transform.Find("caption").GetComponent<GalbevelUILabel>();
            // The label's Text ends up in the UI Text component of its child named "text".
            label.Text = "3 items";
            Assert.Equal("3 items", ui.transform.Find("caption/text").GetComponent<UnityEngine.UI.Text>().text);
        }
    }
}
