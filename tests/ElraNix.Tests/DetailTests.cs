/*
 * Checks the detail screens reached from the list cards through scripted App.Do commands, reading
 * the text dumps of the screen and the scene and the test server's request log and JSON state. The
 * helpers parse the screen dump for thumbnail pictures and look up favourites, effect images and
 * list items in the server state, so a test can compare what the app shows with what it stored.
 * Each test starts the app and, except the image strip test, logs in; server entries are changed
 * or endpoints dropped before the clicks that would fetch them.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using ElraNix.DataNotConfuser;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ElraNix.Tests
{
    /// <summary>The detail screens opened from the list cards (HomeDetailsUI, the sliding HouseDetailPanel2, the
    /// BigHouseInfoView popup), their image strip, favourites, QR codes, the work's picture actions, the panorama and the
    /// scene download.</summary>
    public class DetailTests
    {
        /// <summary>
        /// L is the lists area, D the full house details screen under it and P the sliding detail
        /// panel used for designs.
        /// </summary>
        const string L = "Canvas/MainPage/Lists/", D = L + "HouseDetails/", P = "Canvas/MainPage/DetailPanel/Panel/";

        /// <summary>The pictures of a strip's thumbnails (a path ending in Scroller/Container/), in the order they show.</summary>
        static string[] Thumbs(string screen, string container)
        {
            // A line counts when it starts with the container path and holds "Thumb" and an Icon
            // button, which also takes ProductThumb cells; the name is what follows the last '('
            // without the ')', so "Thumb[1]/Icon <Button> (101_2s.png)" gives "101_2s.png".
            return screen.Split('\n').Where(l => l.StartsWith(container) && l.Contains("Thumb") && l.Contains("/Icon <Button> ("))
                .Select(l => l.Substring(l.LastIndexOf('(') + 1).TrimEnd(')')).ToArray();
        }

        static JsonObject Favorite(string type, string id)
        {
            // The favourite of user "1" with the given type and id, or null when there is none;
            // the tests use type "1" for houses and "3" for designs.
            return App.Server.State.List("favorites").OfType<JsonObject>()
                .FirstOrDefault(f => (string)f["user_id"] == "1" && (string)f["type"] == type && (string)f["id"] == id);
        }

        static string[] EffectIds(string houseId)
        {
            // The effect ids of a house entry in the server's stored order, which a cover change
            // reorders and a delete shortens.
            return App.Server.State.Root["house_details"][houseId]["house_img_effect"].AsArray().Select(e => (string)e["effect_id"]).ToArray();
        }

        /// <summary>
        /// The entry of a server list whose house_id matches; the tests take a null result as the
        /// item having left that list.
        /// </summary>
        static JsonObject Item(string list, string id) { return Server.State.Find(App.Server.State.List(list), "house_id", id); }

        static Sprite SpriteOf(string target) { return World.Find(target).GetComponent<Image>().sprite; }

        [Fact]
        public void EachCardOpensItsDetailsWithTheServersDataAndTheStripSwitchesTheImage()
        {
            App.Start();
            App.Login();
            var screen = App.Do("click HouseTab", "click " + L + "Houses/Grid/Card0/Image", "screen");
            Assert.Contains(D + "Title \"江景花园A1\"", screen);
            Assert.Contains(D + "Description \"江景花园A1，南北通透两室，建筑面积89㎡，2室2厅1卫。\"", screen);
            Assert.Contains(D + "Display (101.png)", screen);
            // Thumbnails are the small pictures ending in "s"; the display shows the full picture.
            Assert.Equal(new[] { "101_s.png", "101_2s.png", "101_3s.png" }, Thumbs(screen, D + "Strip/Scroller/Container/"));
            Assert.Contains(D + "Favor/Text \"收藏\"", screen);
            Assert.Contains(D + "Panorama <Button>", screen);
            Assert.Contains(D + "Scene/Download/Text \"下载户型\"", screen);
            // a house: no saving, no cover, no dates, no delete on its pictures
            Assert.DoesNotContain(D + "SaveImage", screen);
            Assert.DoesNotContain(D + "SetCover", screen);
            Assert.DoesNotContain(D + "ModifyDate", screen);
            Assert.DoesNotContain("/Delete", screen);

            // The third thumbnail shows 101_3.png, its own name without the "s", and the first
            // brings the cover back.
            screen = App.Do("click " + D + "Strip/Scroller/Container/Thumb[2]/Icon", "screen");
            Assert.Contains(D + "Display (101_3.png)", screen);
            screen = App.Do("click " + D + "Strip/Scroller/Container/Thumb[0]/Icon", "screen");
            Assert.Contains(D + "Display (101.png)", screen);

            screen = App.Do("click " + D + "Back", "screen");
            Assert.DoesNotContain(D, screen);
            Assert.Contains(L + "Houses/Grid/Card0/Name", screen);

            // a design of the user's own (type 6): it can be saved and favourited
            screen = App.Do("click MyDesignTab", "click " + L + "MyDesigns/Grid/Card1/Image", "screen");
            Assert.Contains(D + "Title \"北欧原木两居\"", screen);
            Assert.Contains(D + "Description \"北欧原木两居：基于江景花园A1（89㎡，2室2厅1卫）的北欧风格设计。\"", screen);
            Assert.Equal(new[] { "202_s.png", "202_2s.png" }, Thumbs(screen, D + "Strip/Scroller/Container/"));
            Assert.Contains(D + "SaveImage <Button>", screen);
            Assert.Contains(D + "Favor <Button>", screen);
            Assert.DoesNotContain(D + "MoveToShowroom", screen);

            // a work (type 5): its date, cover, showroom and delete buttons, no favourite
            screen = App.Do("click WorkTab", "click " + L + "Works/Grid/Card0/Image", "screen");
            Assert.Contains(D + "Title \"客厅改造\"", screen);
            // The date text ends in a space, which the expected string keeps.
            Assert.Contains(D + "ModifyDate \"最后修改时间：2026-08-01 \"", screen);
            Assert.Contains(D + "SetCover <Button>", screen);
            Assert.Contains(D + "MoveToShowroom <Button>", screen);
            Assert.Contains(D + "Strip/Scroller/Container/Thumb[1]/Delete <Button>", screen);
            Assert.DoesNotContain(D + "Favor", screen);

            // a house without panoramas has no panorama button, one without effect images no thumbnails
            App.Server.State.Root["house_details"]["108"]["house_img_effect"] = new JsonArray();
            screen = App.Do("click HouseTab", "type " + L + "Houses/Search F1", "click " + L + "Houses/Grid/Card0/Image", "screen");
            Assert.Contains(D + "Title \"江景花园F1\"", screen);
            Assert.DoesNotContain(D + "Panorama", screen);
            Assert.Empty(Thumbs(screen, D + "Strip/Scroller/Container/"));
        }

        [Fact]
        public void TheImageStripShowsProductPicturesInProductCellsAsFarAsTheyFit()
        {
            App.Start();
            // The test prefab goes under the canvas and gets two frames to lay itself out before
            // data is set.
            var strip = Object.Instantiate(Resources.Load<GameObject>("Prefabs/TestImageStrip"), World.Find("Canvas").transform, false).GetComponent<ElraNix.ImageList.ImageIconList>();
            World.Frames(2);
            var icons = Enumerable.Range(1, 4).Select(i => "http://mall.example/images/goods/501_" + i + "s.png").ToList();
            var images = Enumerable.Range(1, 4).Select(i => "http://mall.example/images/goods/501_" + i + ".png").ToList();
            // Four thumbnails and four full pictures of one product, passed as two parallel lists.
            strip.setDataList(icons, images);
            var screen = App.Do("wait 1", "screen");
            // product cells are 158 wide: three of them (the third in part) show in the 400 of the strip
            Assert.Equal(new[] { "501_1s.png", "501_2s.png", "501_3s.png" }, Thumbs(screen, "Canvas/TestImageStrip(Clone)/Scroller/Container/"));
            // Two 158-wide cells end at 316 and a third at 474, past the strip's 400, so no fourth
            // cell shows; product pictures use ProductThumb cells, never plain Thumb.
            Assert.Contains("Canvas/TestImageStrip(Clone)/Scroller/Container/ProductThumb[0]/Icon", screen);
            Assert.DoesNotContain("Container/Thumb", screen);
        }

        [Fact]
        public void ADesignCardSlidesInItsDetailPanelWhichClosesAgain()
        {
            App.Start();
            App.Login();
            App.Do("click DesignTab");
            // World.Click does not wait, so the panel can be seen before its slide ends.
            World.Click(L + "Designs/Hot/Grid/Card0/Image");
            // it starts beside the screen and slides in
            var panel = World.Find(P.TrimEnd('/')).GetComponent<RectTransform>();
            // Just after the click the panel sits 300 to 600 to the right; a second later its x is
            // 0.
            Assert.InRange(panel.anchoredPosition.x, 300f, 600f);
            var screen = App.Do("wait 1", "screen");
            Assert.Equal(0f, panel.anchoredPosition.x);
            Assert.Contains(P + "Description \"120㎡ 3室2厅1卫,现代简约三居\"", screen);
            Assert.Contains(P + "Display (201.png)", screen);
            Assert.Contains(P + "Scene/Download/Text \"下载户型\"", screen);

            screen = App.Do("click " + P + "Close", "screen");
            Assert.DoesNotContain("DetailPanel", screen);

            // the search results' cards open it too, and a click beside the panel closes it
            screen = App.Do("click SearchHouse", "type Canvas/MainPage/SecondSearch/Keyword 阳光", "click Canvas/MainPage/SecondSearch/Search",
                "click Canvas/MainPage/SearchResult/Grid/Card1/Image", "screen");
            Assert.Contains(P + "Description \"95㎡ 2室1厅1卫,阳光小区C2\"", screen);
            // Clicking the DetailPanel itself, outside its inner Panel, closes it.
            Assert.DoesNotContain("DetailPanel", App.Do("click Canvas/MainPage/DetailPanel", "screen"));
        }

        [Fact]
        public void TheDetailPanelAndAFavouriteWithNoAnswerLeaveTheScreenAsItWas()
        {
            App.Start();
            App.Login();
            // Both the details and the favourite add get no answer from here on.
            App.Server.Dropped.Add("api.example/app1/house/house_detail");
            App.Server.Dropped.Add("api.example/app1/collection/collect_add");
            var screen = App.Do("click DesignTab", "click " + L + "Designs/Hot/Grid/Card0/Favor", "click " + L + "Designs/Hot/Grid/Card0/Image", "wait 1", "screen");
            // The favourite click stores nothing, the description stays unfilled, and the panel
            // still closes without an exception.
            Assert.Null(Favorite("3", "201"));
            Assert.DoesNotContain(P + "Description \"120㎡", screen);
            Assert.DoesNotContain("DetailPanel", App.Do("click " + P + "Close", "screen"));
            Assert.False(World.Logged("Exception"));
        }

        [Fact]
        public void TheBigHouseInfoPopupShowsACardsHouseBesideTheListAndCloses()
        {
            App.Start();
            App.Login();
            App.Do("click SearchHouse", "type Canvas/MainPage/SecondSearch/Keyword 江景", "click Canvas/MainPage/SecondSearch/Search");
            var card = World.Find("Canvas/MainPage/SearchResult/Grid/Card1");
            var house = Server.State.Find(App.Server.State.List("houses"), "house_id", "102");
            // the app calls this from the map's house pins, which this build has no view for
            BigHouseInfoViewManager.instance.DisplayBigHouseInfoView(card, LitJson.JsonMapper.ToObject<HouseBaseData>(house.ToJsonString()));
            var screen = App.Do("wait 1", "screen");
            Assert.Contains("Canvas/BigHouseInfoView/Info \"江景花园B2 120㎡ 3室2厅\"", screen);
            Assert.Contains("Canvas/BigHouseInfoView/Image (102.png)", screen);
            // at the canvas's left edge plus 265, whatever the card's place
            Assert.Equal(-960f + 265f, World.Find("Canvas/BigHouseInfoView").transform.localPosition.x, 1);

            // Closing animates out: the popup is still there after half a second and gone after
            // another second.
            BigHouseInfoViewManager.instance.CloseBigHouseInfoView();
            App.Do("wait 0.5");
            Assert.Contains("BigHouseInfoView", App.Screen());
            App.Do("wait 1");
            Assert.DoesNotContain("BigHouseInfoView", App.Screen());
        }

        [Fact]
        public void FavouritesFromTheCardsAndTheDetailsChangeTheServersAndTheMarksFollow()
        {
            App.Start();
            App.Login();
            // Favouriting from a house card stores type "1" for house 102, and the details then
            // open already marked.
            App.Do("click HouseTab", "click " + L + "Houses/Grid/Card1/Favor");
            Assert.NotNull(Favorite("1", "102"));
            var screen = App.Do("click " + L + "Houses/Grid/Card1/Image", "screen");
            Assert.Contains(D + "Favor/Text \"已收藏\"", screen);

            screen = App.Do("click " + D + "Favor", "screen");
            Assert.Contains(D + "Favor/Text \"收藏\"", screen);
            Assert.Null(Favorite("1", "102"));
            // The card's mark follows the change only after the list is refreshed from the server.
            screen = App.Do("click " + D + "Back", "click " + L + "Refresh", "screen");
            Assert.Contains(L + "Houses/Grid/Card1/Favor/Text \"收藏\"", screen);
            screen = App.Do("click " + L + "Houses/Grid/Card1/Image", "click " + D + "Favor", "click " + D + "Back", "click " + L + "Refresh", "screen");
            Assert.NotNull(Favorite("1", "102"));
            Assert.Contains(L + "Houses/Grid/Card1/Favor/Text \"已收藏\"", screen);

            // a design from the user's own list is favourited as a design, and the design cards show it
            screen = App.Do("click MyDesignTab", "click " + L + "MyDesigns/Grid/Card0/Image", "click " + D + "Favor", "screen");
            Assert.Contains(D + "Favor/Text \"已收藏\"", screen);
            // A design opened from the user's own list is stored as type "3" for 201, the same
            // record the hot design card shows and removes.
            Assert.NotNull(Favorite("3", "201"));
            screen = App.Do("click DesignTab", "screen");
            Assert.Contains(L + "Designs/Hot/Grid/Card0/Favor/Text \"已收藏\"", screen);
            App.Do("click " + L + "Designs/Hot/Grid/Card0/Favor");
            Assert.Null(Favorite("3", "201"));
            screen = App.Do("click MyDesignTab", "click " + L + "MyDesigns/Grid/Card0/Image", "screen");
            Assert.Contains(D + "Favor/Text \"收藏\"", screen);
        }

        [Fact]
        public void TheDetailsAndTheShareWindowLoadTheirQRCodes()
        {
            App.Start();
            App.Login();
            App.Do("click HouseTab", "click " + L + "Houses/Grid/Card0/Image");
            // Opening the details requests the QR code, which ends as a 128-pixel-wide sprite with
            // its loader in the Loaded state.
            Assert.Contains("api.example/app1/qrcode/code_prduct", App.Server.Requests);
            var code = SpriteOf(D + "QRCode/Code");
            Assert.NotNull(code);
            Assert.Equal(128, code.texture.width);
            Assert.Equal(LoadingState.Loaded, World.Find(D + "QRCode").GetComponent<QRCodeLoader>().loadState);

            // the share window shows the code of the house open in the design (the design mode sets its id)
            HouseDesignManager.instance.house_id = "101";
            // Transform.Find also reaches an inactive child, so the share window can be found
            // before it is shown.
            World.Find("Canvas").transform.Find("ShareQRCode").GetComponent<ShareQRCodeUI>().ShowHouseQRCode();
            var screen = App.Do("wait 1", "screen");
            Assert.Contains("Canvas/ShareQRCode/Type \"扫描体验\"", screen);
            Assert.Contains("Canvas/ShareQRCode/Notice \"APP扫码进入VR体验~\"", screen);
            Assert.Equal(128, SpriteOf("Canvas/ShareQRCode/Code").texture.width);
            Assert.DoesNotContain("ShareQRCode", App.Do("click Canvas/ShareQRCode/Close", "screen"));
        }

        [Fact]
        public void AWorksPicturesAreSavedMadeCoverAndDeletedAndTheWorkMovesToTheShowroom()
        {
            App.Start();
            App.Login();
            // The second thumbnail puts 301_2.png on the display, the picture that SaveImage and
            // SetCover then act on.
            App.Do("click WorkTab", "click " + L + "Works/Grid/Card0/Image", "click " + D + "Strip/Scroller/Container/Thumb[1]/Icon");
            Assert.Contains(D + "Display (301_2.png)", App.Screen());

            var saved = Path.Combine(Application.persistentDataPath, "SavedImages", "301_2.png");
            // SaveImage writes the shown picture under persistentDataPath/SavedImages and reports
            // the path in a notice; 0x89 is the first byte of the PNG signature.
            Assert.Contains("notice: 图片已保存到：" + Application.persistentDataPath + "/SavedImages/301_2.png\n", App.Do("click " + D + "SaveImage"));
            Assert.True(File.Exists(saved));
            Assert.Equal(0x89, File.ReadAllBytes(saved)[0]);

            // SetCover moves 3012 to the front of the effect list, keeping the others in order,
            // and sets the work's effect_img_big to that picture; the refreshed strip follows the
            // new order.
            Assert.Contains("notice: 设置封面成功！\n", App.Do("click " + D + "SetCover", "wait 1"));
            Assert.Equal(new[] { "3012", "3011", "3013" }, EffectIds("301"));
            Assert.Equal("images/effect/301_2.png", (string)Item("works", "301")["effect_img_big"]);
            var screen = App.Do("click " + L + "Refresh", "screen");
            Assert.Equal(new[] { "301_2s.png", "301_s.png", "301_3s.png" }, Thumbs(screen, D + "Strip/Scroller/Container/"));

            // The first thumbnail is now the cover and cannot be deleted, so all three stay; the
            // third, 3013, can be, leaving two.
            Assert.Contains("notice: Oops,封面图片不能删除哦！\n", App.Do("click " + D + "Strip/Scroller/Container/Thumb[0]/Delete", "wait 1"));
            Assert.Equal(3, EffectIds("301").Length);
            Assert.Contains("notice: 删除效果图成功\n", App.Do("click " + D + "Strip/Scroller/Container/Thumb[2]/Delete"));
            Assert.Equal(new[] { "3012", "3011" }, EffectIds("301"));
            Assert.Equal(new[] { "301_2s.png", "301_s.png" }, Thumbs(App.Screen(), D + "Strip/Scroller/Container/"));

            // Dismissing the dialog keeps the work; confirming moves it from works into the user's
            // designs, where a search by name finds it.
            screen = App.Do("click " + D + "MoveToShowroom", "screen");
            Assert.Contains("是否确认转移到“我的样板间”？请确认设计已全部完成哦~", screen);
            App.Do("click DismissiveButton");
            Assert.NotNull(Item("works", "301"));
            App.Do("click " + D + "MoveToShowroom", "click AffirmativeButton");
            Assert.Null(Item("works", "301"));
            Assert.Equal("1", (string)Item("designs", "301")["user_id"]);
            screen = App.Do("click MyDesignTab", "type " + L + "MyDesigns/Search 客厅改造", "screen");
            // Leaving out the closing quote lets the card's name carry more text after the
            // searched words.
            Assert.Contains(L + "MyDesigns/Grid/Card0/Name \"客厅改造", screen);
        }

        [Fact]
        public void ThePanoramaShowsTheHousesPanoramasAndQuittingReturnsToTheMainPage()
        {
            App.Start();
            App.Login();
            // the scene download started just before goes on while the panorama shows
            App.Do("click HouseTab", "click " + L + "Houses/Grid/Card0/Image");
            // World.Click starts the download without waiting, so it runs on while the panorama is
            // open.
            World.Click(D + "Scene/Download");
            var screen = App.Do("click " + D + "Panorama", "screen");
            // The panorama replaces the main page and takes down the first person and
            // HouseDesignManager.
            Assert.DoesNotContain("Canvas/MainPage", screen);
            Assert.Contains("Canvas/FullViewUI/Close/Text \"退出全景\"", screen);
            Assert.Equal(new[] { "101_1s.png", "101_2s.png" }, Thumbs(screen, "Canvas/FullViewUI/Scroller/Container/"));
            var scene = App.Do("scene");
            Assert.Contains("FullView/Sphere", scene);
            Assert.DoesNotContain("FirstPerson", scene);
            Assert.DoesNotContain("HouseDesignManager", scene);
            var material = World.Find("FullView/Sphere").GetComponent<Renderer>().material;
            Assert.NotNull(material.mainTexture);
            // A texture scale of -1 on x mirrors the panorama horizontally on the sphere.
            Assert.Equal(new Vector2(-1, 1), material.mainTextureScale);
            Assert.Contains("api.example/images/panorama/101_1.png", App.Server.Requests);

            var first = material.mainTexture;
            // The second thumbnail loads the second panorama into a new texture object.
            App.Do("click Canvas/FullViewUI/Scroller/Container/Thumb[1]/Icon");
            Assert.Contains("api.example/images/panorama/101_2.png", App.Server.Requests);
            Assert.NotSame(first, material.mainTexture);

            // Quitting restores the details, the first person and HouseDesignManager.
            screen = App.Do("click Canvas/FullViewUI/Close", "screen");
            Assert.DoesNotContain("FullViewUI", screen);
            Assert.Contains(D + "Title \"江景花园A1\"", screen);
            scene = App.Do("scene");
            Assert.DoesNotContain("FullView", scene);
            Assert.Contains("FirstPerson", scene);
            Assert.Contains("HouseDesignManager", scene);
            screen = App.Do("click " + D + "Back", "click " + L + "Houses/Grid/Card0/Image", "screen");
            // The download begun before the panorama has finished meanwhile, so the details offer
            // Design.
            Assert.Contains(D + "Scene/Design <Button>", screen);
        }

        [Fact]
        public void TheDetailsDownloadTheHousesSceneWithProgressThenTheDesignButtonOpensTheDesign()
        {
            App.Start();
            App.Login();
            App.Do("click HouseTab", "click " + L + "Houses/Grid/Card0/Image");
            // Without a wait the download is caught in progress: only the progress text shows,
            // neither the Download label nor Design.
            World.Click(D + "Scene/Download");
            var screen = App.Screen();
            Assert.Contains(D + "Scene/Download/Progress/Text \"下载中…\"", screen);
            Assert.DoesNotContain(D + "Scene/Download/Text", screen);
            Assert.DoesNotContain(D + "Scene/Design", screen);

            screen = App.Do("wait 1", "screen");
            Assert.Contains(D + "Scene/Design/Text \"开始设计\"", screen);
            Assert.DoesNotContain(D + "Scene/Download", screen);
            Assert.Contains("api.example/assets/scenes/win/house_101.assetbundle", App.Server.Requests);

            // the downloaded scene stays: the details show the design button again at once
            screen = App.Do("click " + D + "Back", "click " + L + "Houses/Grid/Card0/Image", "screen");
            Assert.Contains(D + "Scene/Design <Button>", screen);

            // the design button hands the house to the design (whose loading is the design mode's)
            App.Do("click " + D + "Scene/Design");
            // Opening from the house details sets mPreType 1 and hands over the house's id and its
            // full bundle URL.
            Assert.Equal(1, HouseDesignManager.instance.mPreType);
            Assert.Equal("101", HouseDesignManager.instance.m_HouseMessage.house_id);
            Assert.Equal("http://api.example/assets/scenes/win/house_101.assetbundle", HouseDesignManager.instance.m_HouseMessage.asset_win);
        }

        [Fact]
        public void TheDetailPanelDownloadsADesignsSceneAndItsButtonOpensTheDesign()
        {
            App.Start();
            App.Login();
            App.Do("click DesignTab", "click " + L + "Designs/Hot/Grid/Card0/Image");
            World.Click(P + "Scene/Download");
            var screen = App.Screen();
            // On the panel the whole Container is the button while downloading; Design shows only
            // afterwards, with the progress image full.
            Assert.Contains(P + "Scene/Container <Button>", screen);
            Assert.DoesNotContain(P + "Scene/Download", screen);
            Assert.DoesNotContain(P + "Scene/Container/Design", screen);

            screen = App.Do("wait 1", "screen");
            Assert.Contains(P + "Scene/Container/Design \"进入设计\"", screen);
            Assert.Equal(1f, World.Find(P + "Scene/Container/Progress").GetComponent<Image>().fillAmount);
            // the design was made in house 102, whose scene it downloaded
            Assert.Contains("api.example/assets/scenes/win/house_102.assetbundle", App.Server.Requests);

            App.Do("click " + P + "Scene/Container/Design");
            // Opening from the panel sets mPreType 3, and the house message is house 102's rather
            // than design 201's, so win_name and area are the house's.
            Assert.Equal(3, HouseDesignManager.instance.mPreType);
            Assert.Equal("house_102", HouseDesignManager.instance.m_HouseMessage.win_name);
            Assert.Equal("120", HouseDesignManager.instance.m_HouseMessage.area);
        }
    }
}
