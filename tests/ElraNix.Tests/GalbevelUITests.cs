using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Plugins.GalbevelUI.GalbevelUIComponents;
using Assets.Plugins.GalbevelUI.GalbevelUIComponents.Buttons;
using Assets.Plugins.GalbevelUI.GalbevelUIDialogs;
using UnityEngine;
using Xunit;

namespace ElraNix.Tests
{
    public class CoroutineHost : MonoBehaviour { }

    public class GalbevelUITests
    {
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
            foreach (var button in new[] { "ok", "no", "cancel" })
            {
                var box = GalbevelUIDialog_MessageBox.ShowDefaultDialog("Rotate to match?", "消息");
                Assert.Equal("Rotate to match?", box.Message);
                Assert.True(box.Visitable);
                host.StartCoroutine(AwaitAnswer(box, answers));
                World.Frames(3);
                Assert.Equal(answers.Count, new[] { "ok", "no", "cancel" }.ToList().IndexOf(button));
                World.Click("GalbevelUIDialog_MessageBox(Clone)/" + button);
                World.Frames(1);
                Assert.False(box.Visitable);
            }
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
            list.OnItemDisplayEvent += (s, e) => { shown.Add(e.index); rows[e.index] = e.gameobj; };
            list.OnItemUndisplayEvent += (s, e) => shown.Remove(e.index);

            list.Count = 20;
            Assert.Equal(new[] { 0, 1, 2 }, shown);
            list.displayoffset = 80;
            list.UpdateUI();
            Assert.Equal(new[] { 2, 3, 4 }, shown);
            Assert.Equal(105f, rows[3].GetComponent<RectTransform>().anchoredPosition.y);
            Assert.Equal(3, list.content.childCount);

            list.displayoffset = 0;
            Assert.True(list.Next());
            World.Wait(0.5f);
            Assert.Equal(35f, list.displayoffset, 3);
            Assert.Equal(new[] { 1, 2, 3 }, shown);
            Assert.True(list.hasForward());

            list.Count = 0;
            Assert.Empty(shown);
            Assert.Equal(0, list.content.childCount);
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
            Assert.Equal(4, fired);

            var progress = ui.transform.Find("progress").GetComponent<GalbevelUIButton_Progress>();
            progress.Progress = 0.25f;
            Assert.Equal(0.25f, progress.Progress);

            var sw = ui.transform.Find("switch").GetComponent<GalbevelUIButton_Switch>();
            int changes = 0;
            sw.OnValueChangedEvent += (s, e) => changes++;
            World.Click("TestControls/switch");
            Assert.True(sw.IsOn);
            Assert.Equal(1, changes);
            sw.IsOn = false;
            Assert.False(sw.GetComponent<UnityEngine.UI.Toggle>().isOn);

            var label = ui.transform.Find("caption").GetComponent<GalbevelUILabel>();
            label.Text = "3 items";
            Assert.Equal("3 items", ui.transform.Find("caption/text").GetComponent<UnityEngine.UI.Text>().text);
        }
    }
}
