/*
 * Drives the rest of the main page through App.Do commands against the in-process server, checking
 * both the dumped screen and the server's stored lists. It covers messages, the unread mark, login
 * replacement, the settings dropdown, feedback, the version update download, the path painting
 * menu, the cache notice and the left panel. Dropped request paths check that screens stay usable
 * when the server gives no answer. Some tests also set static state directly, and reset it in
 * finally blocks so later tests start clean.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using ElraNix;
using Server;
using UnityEngine;
using Xunit;

namespace ElraNix.Tests
{
    /// <summary>The rest of the main page: messages, feedback, the settings menu, the version update, the path menu,
    /// notices and the left panel.</summary>
    public class MainPageTests
    {
        /// <summary>
        /// Path prefixes for the message list rows and its pager.
        /// </summary>
        const string List = "Canvas/MainPage/Messages/List/", Bar = "Canvas/MainPage/Messages/TurnPage/";

        /// <summary>
        /// Reads user userId's messages straight from the server state, independent of what the
        /// screen shows.
        /// </summary>
        static JsonObject[] Messages(string userId)
        {
            return App.Server.State.List("messages").OfType<JsonObject>().Where(m => (string)m["user_id"] == userId).ToArray();
        }

        [Fact]
        public void MessagesArePagedReadAndDeletedAndTheTitleMarkFollows()
        {
            App.Start();
            App.Login();
            var screen = App.Do("click Messages", "screen");
            // Messages come fifteen to a page with the newest first. Msg0 is 通知17 and Msg14 is
            // 通知3, so the 17 messages take two pages.
            Assert.Contains(List + "Msg0/Title \"通知17\"", screen);
            Assert.Contains(List + "Msg0/Unread \"未读\"", screen);
            Assert.Contains(List + "Msg14/Title \"通知3\"", screen);
            Assert.Contains(Bar + "Page \"1/2\"", screen);

            screen = App.Do("click " + List + "Msg0", "screen");
            Assert.DoesNotContain(List + "Msg0/Unread", screen);
            // Opening a message removes its Unread label and stores is_read "1" on the server.
            Assert.Equal("1", (string)Messages("1").Single(m => (string)m["message_id"] == "17")["is_read"]);

            // on the second page a deleted message is gone and the page stays
            screen = App.Do("click " + Bar + "Next", "click " + List + "Msg0/Delete", "screen");
            Assert.DoesNotContain(Messages("1"), m => (string)m["message_id"] == "2");
            Assert.Contains(List + "Msg0/Title \"欢迎\"", screen);
            Assert.Contains(Bar + "Page \"2/2\"", screen);
            // deleting the last one there shows the last page that holds messages
            screen = App.Do("click " + List + "Msg0/Delete", "screen");
            Assert.Contains(List + "Msg14/Title \"通知3\"", screen);
            Assert.Contains(Bar + "Page \"1/1\"", screen);

            App.Do("click ReadAll");
            Assert.All(Messages("1"), m => Assert.Equal("1", (string)m["is_read"]));

            screen = App.Do("click RemoveRead", "screen");
            Assert.Contains("Canvas/TwoCallBackDialog/Message \"是否删除所有已读消息？\"", screen);
            screen = App.Do("click Cancel", "screen");
            Assert.DoesNotContain("TwoCallBackDialog", screen);
            // Cancel closes the dialog and deletes nothing.
            Assert.Equal(15, Messages("1").Length);

            screen = App.Do("click RemoveRead", "click Confirm", "screen");
            // After ReadAll every message is read, so confirming the delete of read messages
            // empties the user's list.
            Assert.Empty(Messages("1"));
            Assert.DoesNotContain("TwoCallBackDialog", screen);
            Assert.DoesNotContain(List, screen);
            // The unread mark is still in the title while the messages page is open, and it is
            // gone once Back is clicked.
            Assert.Contains("TitleUIView/UnreadMark", screen);

            screen = App.Do("click Back", "screen");
            Assert.DoesNotContain("Canvas/MainPage/Messages", screen);
            Assert.DoesNotContain("UnreadMark", screen);
        }

        [Fact]
        public void ALoginWhoseUnreadCountRequestIsDroppedShowsNoUnreadMark()
        {
            App.Start();
            App.Server.Dropped.Add("api.example/app1/message/message_list");
            var screen = App.Login();
            // The login still completes and shows the user name, but with no count answered no
            // unread mark is shown.
            Assert.Contains("TitleUIView/UserName \" alice \"", screen);
            Assert.DoesNotContain("UnreadMark", screen);
            Assert.False(World.Logged("Exception"));
        }

        [Fact]
        public void MessagesOfALoginReplacedElsewhereGoBackToTheLoginPage()
        {
            App.Start();
            App.Login();
            // Replacing user 1's token on the server makes the app's next request fail its login
            // check, and the app goes back to the login page.
            App.Server.State.Tokens["1"] = "from-another-login";
            var screen = App.Do("click Messages", "screen");
            Assert.Contains("Canvas/LoginPage/Login <Button>", screen);
            Assert.DoesNotContain("MainPage", screen);
        }

        [Fact]
        public void MessagesFeedbackAndVersionWithNoAnswerKeepTheirScreens()
        {
            App.Start();
            App.Server.Dropped.Add("api.example/app1/index/version");
            App.Login();
            foreach (var path in new[] { "message_list", "message_all_read", "message_delall", "message_del", "option_add" })
                App.Server.Dropped.Add("api.example/app1/message/" + path);
            // With the list request dropped, the messages page opens with no rows.
            Assert.DoesNotContain(List + "Msg0/Title", App.Do("click Messages", "screen"));
            App.Server.Dropped.Remove("api.example/app1/message/message_list");
            App.Do("click Back", "click Messages", "click " + List + "Msg0/Delete", "click ReadAll", "click RemoveRead", "click Confirm");
            Assert.Contains(List + "Msg0/Title \"通知17\"", App.Screen());
            // Delete, ReadAll and RemoveRead all go unanswered. The list stays on screen and the
            // server still holds all 17 messages.
            Assert.Equal(17, Messages("1").Length);

            var screen = App.Do("click Back", "click Settings", "click DropdownItem[1]", "screen");
            Assert.Contains("Canvas/UpdateBG/VersionBar \"当前版本:瞄再买VR(1.2)\"", screen);
            const string F = "Canvas/MainPage/Feedback/";
            App.Do("click Canvas/UpdateBG/Close", "click Settings", "click DropdownItem[2]", "type " + F + "Title 慢", "type " + F + "Content 慢", "click Submit");
            App.Server.Dropped.Clear();
            // The second Submit succeeds, so the text typed before the unanswered first Submit was
            // kept in the form.
            Assert.Contains("Canvas/Snackbar/Text \"提交成功\"", App.Do("click Submit", "screen"));
            Assert.False(World.Logged("Exception"));
        }

        [Fact]
        public void FeedbackIsRefusedEmptyAndStoredWhenFilled()
        {
            App.Start();
            App.Login();
            const string F = "Canvas/MainPage/Feedback/";
            var screen = App.Do("click Settings", "click DropdownItem[2]", "click Submit", "screen");
            // An empty submit shows a snackbar and sends no request.
            Assert.Contains("Canvas/Snackbar/Text \"请输入内容\"", screen);
            Assert.DoesNotContain("api.example/app1/message/option_add", App.Server.Requests);

            screen = App.Do("type " + F + "Title 下载太慢", "type " + F + "Content 希望加快模型下载", "screen");
            // The counter shows the content length out of 300: 希望加快模型下载 is 8 characters.
            Assert.Contains(F + "Count \"8/300\"", screen);
            screen = App.Do("click Submit", "screen");
            Assert.Contains("Canvas/Snackbar/Text \"提交成功\"", screen);
            // After a successful submit the title field is cleared.
            Assert.Contains(F + "Title []", screen);
            var stored = (JsonObject)App.Server.State.List("feedback").Single();
            Assert.Equal("1", (string)stored["user_id"]);
            Assert.Equal("希望加快模型下载", (string)stored["content"]);

            // the return button closes it, and the same menu option opens it again
            Assert.DoesNotContain(F, App.Do("click Return", "screen"));
            Assert.Contains(F + "Submit <Button>", App.Do("click Settings", "click DropdownItem[2]", "screen"));
        }

        [Fact]
        public void SettingsMenuOpensProfileAboutAndTheWebsite()
        {
            App.Start();
            App.Login();
            // As these tests use the settings dropdown, item 0 opens the profile, 1 the update, 2
            // feedback, 3 the website, 4 about and 5 cache clearing.
            var screen = App.Do("click Settings", "click DropdownItem[0]", "screen");
            Assert.Contains("Canvas/MyInfoUI/Title \"个人信息\"", screen);
            Assert.Contains("Canvas/MyInfoUI/Version \"示例VR客户端版本号：V1.2\"", screen);
            Assert.DoesNotContain("MyInfoUI", App.Do("click Canvas/MyInfoUI/Close", "screen"));
            Assert.Contains("Canvas/MyInfoUI/Title", App.Do("click Settings", "click DropdownItem[0]", "screen"));

            // Clicking the profile's Mask closes it, just as Close does.
            screen = App.Do("click Canvas/MyInfoUI/Mask", "click Settings", "click DropdownItem[4]", "screen");
            Assert.DoesNotContain("MyInfoUI", screen);
            Assert.Contains("Canvas/AboutUI/Title \"关于我们\"", screen);

            var opened = new System.Collections.Generic.List<string>();
            Application.urlOpened += opened.Add;
            // The handler is removed in finally so that a failing click does not leave it attached
            // for later tests.
            try { App.Do("click Settings", "click DropdownItem[3]"); }
            finally { Application.urlOpened -= opened.Add; }
            Assert.Equal(new[] { "http://mall.shop.example" }, opened);
        }

        static void PublishVersion13()
        {
            // Puts version 1.3 and its installer URL on the server so that the client at 1.2 sees
            // an update.
            App.Server.State.Root["version"]["version_number"] = "1.3";
            App.Server.State.Root["version"]["url"] = "http://updates.example/client/setup_1.3.exe";
        }

        /// <summary>
        /// The installer is written to an "update" folder beside the folder above
        /// Application.dataPath.
        /// </summary>
        static string Installer { get { return Path.Combine(Application.dataPath, "..", "update", "setup_1.3.exe"); } }

        [Fact]
        public void VersionUpdateChecksEachTimeItOpensAndDownloadsTheInstaller()
        {
            App.Start();
            Assert.Contains("Canvas/LoginPage/Version \"云居VR客户端：V1.2\"", App.Screen());
            App.Login();
            var screen = App.Do("click Settings", "click DropdownItem[1]", "screen");
            Assert.Contains("Canvas/UpdateBG/VersionBar \"当前版本:瞄再买VR(1.2已经是最新版本)\"", screen);

            PublishVersion13();
            // Reopening the update panel asks the server again and now shows version 1.3.
            screen = App.Do("click Canvas/UpdateBG/Close", "click Settings", "click DropdownItem[1]", "screen");
            Assert.Contains("Canvas/UpdateBG/FirstPage/UpdatePanel/Number \"版本：1.3\"", screen);

            screen = App.Do("click Canvas/UpdateBG/FirstPage/Update", "screen");
            Assert.Contains("Canvas/UpdateBG/SecondPage/Percent \"下载完成\"", screen);
            Assert.Equal(ServerApp.InstallerFile("1.3"), File.ReadAllBytes(Installer));
            // The downloaded file matches the server's installer byte for byte, and DownloadStatus
            // is stored as 1.
            Assert.Equal(1, PlayerPrefs.GetInt("DownloadStatus"));
            // Process.Start was reached: a Windows installer cannot start here
            Assert.True(World.Logged("setup_1.3.exe"));
        }

        [Fact]
        public void PausedUpdateDownloadResumesWhereItStopped()
        {
            App.Start();
            // Publishing before login lets the update panel be clicked straight after login.
            PublishVersion13();
            App.Login();
            World.Click("Canvas/UpdateBG/FirstPage/Update");
            // Waits in real time until part of the installer has been written, then pauses.
            Assert.True(World.UntilReal(() => File.Exists(Installer) && new FileInfo(Installer).Length > 0));
            World.Click("Canvas/UpdateBG/SecondPage/Pause");
            long part = new FileInfo(Installer).Length;
            Assert.InRange(part, 1, 299999);
            // The stored progress equals the bytes already on disk, which is where the resumed
            // download picks up.
            Assert.Equal(part, PlayerPrefs.GetInt("DownloadProgress"));
            Assert.Contains("SecondPage/Pause/Text \"下载\"", App.Screen());

            // Clicking the same button again resumes the download, and the finished file matches
            // the full installer.
            App.Do("click Canvas/UpdateBG/SecondPage/Pause");
            Assert.Equal(ServerApp.InstallerFile("1.3"), File.ReadAllBytes(Installer));
        }

        [Fact]
        public void PathMenuSetsTheBrushAndSavesThePathMap()
        {
            App.Start();
            App.Login();
            const string P = "Canvas/MainPage/PathMenu/";
            App.Do("click PathTool", "click " + P + "Height");
            Assert.Equal(CleanPlantPathManager.CleanPlantHeight, CleanPlantPathManager.currentState);
            // the sliders (400 pixels from x 440) pressed where the pointer is along them, BrushSize then dragged to 0.8 of it
            var screen = App.Do("mouse 540 660", "press 0", "mouse 760 660", "release 0", "mouse 640 540", "press 0", "release 0",
                "mouse 740 420", "press 0", "release 0", "click " + P + "Plant", "click " + P + "SquareBrush", "screen");
            Assert.Contains(P + "BrushSize <Slider 2.46>", screen);
            Assert.Equal(CleanPlantPathManager.CleanPlantPlant, CleanPlantPathManager.currentState);
            Assert.Equal(2.46f, CleanPlantPathManager.brushSize, 4);
            Assert.Equal(0.505f, CleanPlantPathManager.brushAlpha, 4);
            Assert.Equal(1.5025f, CleanPlantPathManager.instance.sensitivityValue, 4);
            Assert.Same(Resources.Load<Sprite>("Brushes/Square"), CleanPlantPathManager.instance.brushSprite);

            // Save closes the menu and stores one path map for user 1 with land_obstacle false.
            screen = App.Do("click " + P + "Save", "screen");
            Assert.DoesNotContain(P, screen);
            var saved = (JsonObject)App.Server.State.List("path_maps").Single();
            Assert.Equal("1", (string)saved["user_id"]);
            Assert.False((bool)saved["path_map"]["land_obstacle"]);

            // opened again, the painting starts from the path and the sliders' values
            App.Do("click PathTool");
            // Reopening the menu starts in the path state and keeps the brush size from before.
            Assert.Equal(CleanPlantPathManager.CleanPlantPath, CleanPlantPathManager.currentState);
            Assert.Equal(2.46f, CleanPlantPathManager.brushSize, 4);
        }

        [Fact]
        public void PathMenuSavesTheStoredPathMapsFlagsAsTheyWere()
        {
            App.Start();
            App.Login();
            // a stored path map whose ground is an obstacle and whose path turns
            GalbevelHttpNew.pathMapData = new PathMapData { land_obstacle = true, patherRotation = true };
            try { App.Do("click PathTool", "click Canvas/MainPage/PathMenu/Save"); }
            finally { GalbevelHttpNew.pathMapData = new PathMapData(); }
            var saved = (JsonObject)App.Server.State.List("path_maps").Single();
            Assert.True((bool)saved["path_map"]["land_obstacle"]);
            Assert.True((bool)saved["path_map"]["patherRotation"]);
        }

        [Fact]
        public void ClearingTheCacheShowsANoticeThatClosesAfterItsTime()
        {
            App.Start();
            App.Login();
            var output = App.Do("click Settings", "click DropdownItem[5]", "screen");
            // The notice text appears in the command output, while the dump taken after it no
            // longer holds the notice object.
            Assert.Contains("notice: 已经清除缓存0.00M\n", output);
            Assert.DoesNotContain("NoticePrefab", output);
        }

        [Fact]
        public void LeftPanelSwitchesDesignAndMallAndSlidesOnTheTrigger()
        {
            App.Start();
            App.Login();
            var panel = (RectTransform)World.Find("Canvas/MainPage/LeftPanel").transform;
            // Mall and Design each show their own list and hide the other.
            App.Do("click Canvas/MainPage/LeftPanel/Mall");
            Assert.True(panel.Find("MallList").gameObject.activeSelf);
            Assert.False(panel.Find("DesignList").gameObject.activeSelf);
            App.Do("click Canvas/MainPage/LeftPanel/Design");
            Assert.True(panel.Find("DesignList").gameObject.activeSelf);
            Assert.False(panel.Find("MallList").gameObject.activeSelf);

            // in design mode (as opening a design sets it) the trigger slides the panel out and back
            var shown = panel.anchoredPosition;
            VRRoomMainUI2.instance.MInterfaceMode = InterfaceMode.DesignMode;
            var trigger = World.Find("LeftPanelTrigger");
            var corners = new Vector3[4];
            ((RectTransform)World.Find("Canvas/MainPage/LeftPanelTrigger/Image").transform).GetWorldCorners(corners);
            // Corners 0 and 2 from GetWorldCorners are the bottom-left and top-right, so their
            // midpoint is the centre of the trigger image.
            var over = (corners[0] + corners[2]) / 2;
            App.Do("mouse " + (int)over.x + " " + (int)over.y);
            // With the pointer still over the trigger, a hand exit leaves the panel where it is.
            trigger.SendMessage("OnHandExitHandler");
            World.Wait(0.5f);
            Assert.Equal(shown.x, panel.anchoredPosition.x, 3);
            // With the pointer 10 px right of the trigger's right edge, a hand exit slides the
            // panel 300 left, and a hand enter brings it back.
            App.Do("mouse " + (int)(corners[2].x + 10) + " " + (int)over.y);
            trigger.SendMessage("OnHandExitHandler");
            World.Wait(0.5f);
            Assert.Equal(shown.x - 300, panel.anchoredPosition.x, 3);
            trigger.SendMessage("OnHandEnterHandler");
            World.Wait(0.5f);
            Assert.Equal(shown.x, panel.anchoredPosition.x, 3);
        }
    }
}
