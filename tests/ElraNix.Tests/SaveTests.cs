/*
 * Drives the running app through scripted clicks, typing and waits (App.Do) against the test
 * server, then checks the returned screen text, the server's recorded requests and its JSON state.
 * Shared helpers reset the app's static choices and log in (Start), open a design, save a
 * rendering at a size, and fill and submit the save dialog. Details, Ids and Item read the server
 * state back for the assertions. Every test calls Start first, because style and image-size
 * choices would otherwise carry over from an earlier test in the same process. Tests that save a
 * scene save a rendering first, because the scene save asks for one.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace ElraNix.Tests
{
    /// <summary>What a user keeps from the design mode: the design saved as a work, as a new design or over the opened
    /// work (DesignSave), renderings and panoramas written, uploaded and shared (SaveImagePanelManager), and the
    /// renderings panel in the sidebar's album (ImageList) that sets the cover and deletes them.</summary>
    public class SaveTests
    {
        /// <summary>
        /// Path prefixes of the UI objects the commands name: the lists (L), the house details (H),
        /// the detail panel (P), the design page with its save and image panels, the album's
        /// rendering rows and the loaded house's furniture root. A command path is a prefix plus a
        /// child path, e.g. H + "Scene/Design".
        /// </summary>
        const string L = "Canvas/MainPage/Lists/", H = L + "HouseDetails/", P = "Canvas/MainPage/DetailPanel/Panel/",
            Page = "Canvas/MainPage/DesignPage/", Save = Page + "SavePanel/", Img = Page + "SaveImagePanel/",
            Rows = "Canvas/MainPage/Sidebar/Album/Renderings/Content/", Root = "HouseDesignManager/House Root/";

        /// <summary>A new start of the app: the chosen styles and image size, which the app keeps in static fields, are
        /// those of a fresh process.</summary>
        static void Start()
        {
            // Clearing the styles and nulling the size before App.Start means no style and no
            // image size start out chosen; the test that saves without a size relies on this to
            // get its notice.
            DesignSave.m_SelectedStyleList.Clear();
            SelectedSaveImageType.m_SelectedSaveImageType = null;
            App.Start();
            App.Login();
        }

        /// <summary>Opens the first hot design (201) in the design mode; it is saved into an empty house (1001).</summary>
        static void OpenHotDesign()
        {
            // Presses the Design tab, then the first hot card, then downloads its scene and opens
            // it in the design mode; the one-second wait comes between the download and pressing
            // Design.
            App.Do("click DesignTab", "click " + L + "Designs/Hot/Grid/Card0/Image", "click " + P + "Scene/Download", "wait 1", "click " + P + "Scene/Container/Design");
        }

        /// <summary>
        /// Opens the image panel, picks a size such as Size720, saves, captures the screen and
        /// closes the share QR code dialog that a save opens. The returned text is the screen from
        /// before that close.
        /// </summary>
        static string SaveRendering(string size)
        {
            return App.Do("click " + Page + "SaveImage", "click " + size, "click " + Img + "Save", "screen", "click Canvas/ShareQRCode/Close");
        }

        /// <summary>
        /// Types the name and description, opens the style choice and picks the style child named
        /// by style (e.g. Style or Style(Clone)[0]). It then saves and returns the screen after the
        /// save.
        /// </summary>
        static string FillAndSave(string name, string description, string style)
        {
            return App.Do("type " + Save + "Name " + name, "type " + Save + "Description " + description, "click " + Save + "StyleChoice",
                "click " + Save + "Styles/" + style, "click " + Save + "Save", "screen");
        }

        /// <summary>
        /// Reads the house details for an id from the server's JSON state; a missing id gives a
        /// null node, so the call fails here rather than in an assertion.
        /// </summary>
        static JsonObject Details(string id) { return App.Server.State.Root["house_details"][id].AsObject(); }

        static string[] Ids(string id, string list, string key)
        {
            // A missing list counts as empty, so a house with no renderings yields an empty array;
            // the ids keep the server's order, which the cover test checks.
            return (Details(id)[list] ?? new JsonArray()).AsArray().Select(e => (string)e[key]).ToArray();
        }

        /// <summary>
        /// Returns the entry of a server list whose house_id matches; the assertions that a work is
        /// gone expect null here.
        /// </summary>
        static JsonObject Item(string list, string id) { return Server.State.Find(App.Server.State.List(list), "house_id", id); }

        /// <summary>The size of the newest PNG the app wrote in a folder of its persistent data.</summary>
        static Vector2 NewestPng(string folder)
        {
            // The newest file is taken as the last by name, so this depends on later files sorting
            // after earlier ones; an empty folder makes Last throw.
            var file = new DirectoryInfo(Path.Combine(Application.persistentDataPath, folder)).GetFiles("*.png").OrderBy(f => f.Name).Last();
            // The 2×2 size is a placeholder: LoadImage replaces it with the PNG's own width and
            // height.
            var texture = new Texture2D(2, 2);
            texture.LoadImage(File.ReadAllBytes(file.FullName));
            return new Vector2(texture.width, texture.height);
        }

        /// <summary>Moves the mouse over the middle of a UI object (its rect on the screen).</summary>
        static void Hover(string target)
        {
            var corners = new Vector3[4];
            ((RectTransform)World.Find(target).transform).GetWorldCorners(corners);
            // Corners 0 and 2 are the bottom-left and top-right, so their mean is the centre.
            // Adding half the screen and taking away the canvas position turns that into screen
            // pixels; e.g. a centre 100 right of and 50 below the canvas on a 1920×1080 screen
            // gives (1060, 490).
            var at = (corners[0] + corners[2]) / 2 + new Vector3(Screen.width / 2f, Screen.height / 2f) - World.Find("Canvas").transform.position;
            App.Do("mouse " + (int)at.x + " " + (int)at.y);
        }

        [Fact]
        public void SavingAWorkAsksForANameAndKeepsTheFurnitureWhereItStood()
        {
            Start();
            OpenHotDesign();
            // a chair moved in the design (as the placing issue's mouse would move it)
            World.Find(Root + "chair_wood_013").transform.position = new Vector3(1, 0, 1);

            // Saving with the name left empty must stop at the snackbar and send no house_update
            // request.
            var screen = App.Do("click " + Page + "SaveWork", "click " + Save + "Save", "screen");
            Assert.Contains("Canvas/Snackbar/Text \"请设置设计方案名称之后再保存！\"", screen);
            Assert.DoesNotContain("api.example/app1/house/house_update", App.Server.Requests);

            screen = FillAndSave("我的客厅", "挪了一把椅子", "Style(Clone)[0]");
            Assert.Contains("Canvas/NoticePrefab/Text \"保存设计成功\"", screen);
            Assert.DoesNotContain(Save, screen);
            Assert.Contains(Page + "Exit <Button>", screen);
            // the empty house the design was opened into is now the user's work
            var work = Item("works", "1001");
            // The house keeps its id. The saved work holds the user, the typed name, the
            // description (as outline), the chosen style and the house area.
            Assert.Equal(new[] { "1", "我的客厅", "挪了一把椅子", "2", "120" }, new[] { "user_id", "name", "outline", "style_id", "area" }.Select(k => (string)work[k]));
            // The house is no longer listed among the empty houses, and no other house remains
            // there.
            Assert.Empty(App.Server.State.List("empty_houses"));

            // Exits the design mode and finds the work again by searching for its name.
            screen = App.Do("click " + Page + "Exit", "click WorkTab", "type " + L + "Works/Search 我的客厅", "screen");
            // The card shows the name followed by the area, 120.
            Assert.Contains(L + "Works/Grid/Card0/Name \"我的客厅 120\"", screen);
            screen = App.Do("click " + L + "Works/Grid/Card0/Image", "screen");
            Assert.Contains(H + "Description \"挪了一把椅子\"", screen);
            var scene = App.Do("click " + H + "Scene/Design", "scene");
            // The moved chair is at (1, 0, 1) and an untouched chair keeps its place, so the save
            // kept both the moved and the unmoved pieces.
            Assert.Contains(Root + "chair_wood_013 (1.00, 0.00, 1.00)", scene);
            Assert.Contains(Root + "chair_wood_014 (-1.94, 0.00, -2.74)", scene);
            // Opening the work loads house 1001 into the design manager.
            Assert.Equal("1001", HouseDesignManager.instance.house_id);
        }

        [Fact]
        public void SavingTheSceneOfAHouseNeedsARenderingAndMakesADesignInTheHousesDistrict()
        {
            Start();
            // 阳光小区C1, in 徐汇区
            App.Do("click HouseTab", "click " + L + "Houses/Grid/Card2/Image", "click " + H + "Scene/Download", "wait 1", "click " + H + "Scene/Design");
            // With no rendering yet, Save scene only shows the notice and offers no Save as new.
            var screen = App.Do("click " + Page + "SaveScene", "screen");
            Assert.Contains(Page + "NoEffectImageNotice \"请先保存效果图，再保存方案\"", screen);
            Assert.DoesNotContain(Page + "SaveAsNew", screen);

            SaveRendering("Size720");
            screen = App.Do("click " + Page + "SaveScene", "screen");
            // A house opened from the house list offers only Save as new; Overwrite appears for an
            // opened work, as the next test shows.
            Assert.Contains(Page + "SaveAsNew/Text \"另存为新方案\"", screen);
            Assert.DoesNotContain(Page + "Overwrite", screen);
            screen = App.Do("click " + Page + "SaveAsNew", "screen");
            // The save dialog lists the rendering by the file name of its key in
            // m_EffectImage_Dict, whose single entry is the rendering just saved.
            Assert.Contains(Save + "Photos/Content/EffectPhoto(Clone) (" + Path.GetFileName(HouseDesignManager.instance.m_EffectImage_Dict.Keys.Single()) + ")", screen);

            screen = FillAndSave("阳光新居", "明亮的一居室", "Style");
            Assert.Contains("Canvas/NoticePrefab/Text \"保存样板间成功！\"", screen);
            Assert.DoesNotContain(Page, screen);
            Assert.Contains(H + "Title \"阳光小区C1\"", screen);
            Assert.Contains("api.example/app1/design/design_to_virtual", App.Server.Requests);
            // The new design takes the house id 1001, and its big effect image path is built from
            // the rendering's id (the dictionary value); no work is made for the house.
            var design = Item("designs", "1001");
            Assert.Equal("images/effect/" + HouseDesignManager.instance.m_EffectImage_Dict.Values.Single() + ".png", (string)design["effect_img_big"]);
            Assert.Null(Item("works", "1001"));

            screen = App.Do("click LibraryTab", "type " + L + "Library/Search 阳光新居", "screen");
            // The library card shows the name with the house area, 65㎡, and the district of the
            // house's estate.
            Assert.Contains(L + "Library/Grid/Card0/Name \"阳光新居 65㎡\"", screen);
            Assert.Contains(L + "Library/Grid/Card0/Info \"徐汇区\"", screen);
        }

        [Fact]
        public void ASaveTheServerDoesNotTakeLeavesTheDesignAndItsDialogOpen()
        {
            Start();
            App.Do("click HouseTab", "click " + L + "Houses/Grid/Card2/Image", "click " + H + "Scene/Download", "wait 1", "click " + H + "Scene/Design");
            SaveRendering("Size720");
            // Dropped makes the server give no answer to house_update, so this save never
            // completes.
            App.Server.Dropped.Add("api.example/app1/house/house_update");
            App.Do("click " + Page + "SaveScene", "click " + Page + "SaveAsNew");
            var screen = FillAndSave("阳光新居", "明亮的一居室", "Style");
            // The dialog stays open with the typed name still in its field, and the missing answer
            // logs no exception.
            Assert.Contains(Save + "Name [阳光新居]", screen);
            Assert.False(World.Logged("Exception"));

            // the session ended elsewhere: the server refuses the save
            App.Server.Dropped.Clear();
            // Replacing the user's token on the server makes the app's token stale, so this retry
            // is refused.
            App.Server.State.Tokens["1"] = "from-another-login";
            screen = App.Do("click " + Save + "Save", "screen");
            Assert.Contains(Save + "Name [阳光新居]", screen);
            // The design page stays open, and design_to_virtual, the request that follows a taken
            // save, is never sent.
            Assert.Contains(Page + "Exit <Button>", screen);
            Assert.DoesNotContain("api.example/app1/design/design_to_virtual", App.Server.Requests);
        }

        [Fact]
        public void AnOpenedWorkIsSavedAsANewDesignWithItsPicturesOrOverwritten()
        {
            Start();
            // Card0 of the works list is work 301, the work checked by id below.
            App.Do("click WorkTab", "click " + L + "Works/Grid/Card0/Image", "click " + H + "Scene/Download", "wait 1", "click " + H + "Scene/Design");
            SaveRendering("Size720");
            App.Do("click " + Page + "SaveImage", "click " + Img + "PanoramaTab", "click Size2K", "click " + Img + "Save", "wait 2", "click Canvas/ShareQRCode/Close");
            // Both dictionaries hold exactly one entry at this point, so Single picks the
            // rendering and the panorama just made.
            var effect = HouseDesignManager.instance.m_EffectImage_Dict.Values.Single();
            var panorama = HouseDesignManager.instance.m_VRImage_Dict.Values.Single();

            var screen = App.Do("click " + Page + "SaveScene", "screen");
            // An opened work offers Overwrite next to Save as new.
            Assert.Contains(Page + "Overwrite/Text \"覆盖原方案\"", screen);
            App.Do("click " + Page + "SaveAsNew");
            FillAndSave("客厅新方案", "另存的客厅", "Style");
            // Save as new for a work goes through house_other; the new design is found by its name
            // because the server assigns its id.
            Assert.Contains("api.example/app1/house/house_other", App.Server.Requests);
            var design = App.Server.State.List("designs").OfType<JsonObject>().Single(d => (string)d["name"] == "客厅新方案");
            var id = (string)design["house_id"];
            // The new design carries the work's rendering and panorama ids and the work's scene
            // asset, while the work itself keeps its old name.
            Assert.Equal(new[] { effect }, Ids(id, "house_img_effect", "effect_id"));
            Assert.Equal(new[] { panorama }, Ids(id, "house_img_panorama", "panoram_id"));
            Assert.Equal("images/effect/" + effect + ".png", (string)design["effect_img_big"]);
            Assert.Equal("assets/scenes/win/house_101.assetbundle", (string)Details(id)["asset_win"]);
            Assert.Equal("客厅改造", (string)Item("works", "301")["name"]);

            // the work opens again from its details and is saved over, which moves it to the showroom
            App.Do("click " + H + "Scene/Design");
            // The second scene save needs a fresh rendering as well.
            SaveRendering("Size720");
            App.Do("click " + Page + "SaveScene", "click " + Page + "Overwrite");
            Assert.Contains("Canvas/NoticePrefab/Text \"保存样板间成功！\"", FillAndSave("客厅定稿", "覆盖后的客厅", "Style"));
            // Overwriting moves 301 out of the works and into the designs, under the new name.
            Assert.Null(Item("works", "301"));
            Assert.Equal("客厅定稿", (string)Item("designs", "301")["name"]);
        }

        [Fact]
        public void ARenderingAndAPanoramaAreWrittenAtTheChosenSizeUploadedAndShared()
        {
            Start();
            OpenHotDesign();
            // The panel opens on the rendering tab, with sizes such as 1080 shown as 1920×1080.
            var screen = App.Do("click " + Page + "SaveImage", "screen");
            Assert.Contains(Img + "Title \"效果图\"", screen);
            Assert.Contains(Img + "EffectSizes/Size1080/Resolution \"1920×1080\"", screen);
            // With no size chosen, Save only gives the notice and uploads nothing: no effect_add
            // request is sent.
            Assert.Contains("notice: 请选择保存的尺寸", App.Do("click " + Img + "Save"));
            Assert.DoesNotContain("api.example/app1/house/effect_add", App.Server.Requests);

            screen = App.Do("click Size1080", "click " + Img + "Save", "screen");
            Assert.Contains("Canvas/ShareQRCode/Type \"效果图已保存\"", screen);
            Assert.Contains("Canvas/Snackbar/Text \"图片保存成功！\"", screen);
            Assert.DoesNotContain(Img, screen);
            // The written PNG has the chosen size, and the rendering's id is the only one listed
            // on house 1001.
            Assert.Equal(new Vector2(1920, 1080), NewestPng("ScreenShots"));
            var effect = HouseDesignManager.instance.m_EffectImage_Dict.Values.Single();
            Assert.Equal(new[] { effect }, Ids("1001", "house_img_effect", "effect_id"));
            // Sharing requests a QR code from the server and shows it as a 128-pixel-wide sprite.
            Assert.Contains("api.example/app1/qrcode/code_prduct", App.Server.Requests);
            Assert.Equal(128, World.Find("Canvas/ShareQRCode/Code").GetComponent<UnityEngine.UI.Image>().sprite.texture.width);

            screen = App.Do("click Canvas/ShareQRCode/Close", "click " + Page + "SaveImage", "click " + Img + "PanoramaTab", "screen");
            Assert.Contains(Img + "Title \"全景图\"", screen);
            // The panorama tab hides the rendering sizes; Size2K gives a 2048×1024 image, twice as
            // wide as it is high, written to FullViewImg.
            Assert.DoesNotContain(Img + "EffectSizes", screen);
            screen = App.Do("click Size2K", "click " + Img + "Save", "wait 2", "screen");
            Assert.Contains("Canvas/ShareQRCode/Type \"全景图已保存\"", screen);
            Assert.Contains("Canvas/Snackbar/Text \"全景图保存成功！\"", screen);
            Assert.Equal(new Vector2(2048, 1024), NewestPng("FullViewImg"));
            Assert.Equal(new[] { HouseDesignManager.instance.m_VRImage_Dict.Values.Single() }, Ids("1001", "house_img_panorama", "panoram_id"));
        }

        [Fact]
        public void TheRenderingsPanelListsTheRenderingsSetsTheCoverAndKeepsIt()
        {
            Start();
            OpenHotDesign();
            SaveRendering("Size720");
            SaveRendering("Size720");
            // Takes the ids in dictionary order; the checks below pair row 1 with ids[1] and row 0
            // with ids[0].
            var ids = HouseDesignManager.instance.m_EffectImage_Dict.Values.ToArray();

            var screen = App.Do("click Canvas/MainPage/Sidebar/AlbumOpen", "screen");
            // Each rendering row has one line containing /Image ( in the screen text, so counting
            // those lines counts the rows.
            Assert.Equal(2, screen.Split('\n').Count(l => l.StartsWith(Rows) && l.Contains("/Image (")));
            // The Cover button is hidden until the mouse is over its row.
            Assert.DoesNotContain(Rows + "Row(Clone)[1]/Cover", screen);

            Hover(Rows + "Row(Clone)[1]");
            screen = App.Do("click " + Rows + "Row(Clone)[1]/Cover", "screen");
            Assert.Contains("Canvas/Snackbar/Text \"设置封面成功！\"", screen);
            // Making ids[1] the cover puts it first in the house's rendering list and sets it as
            // the empty house's big effect image.
            Assert.Equal(new[] { ids[1], ids[0] }, Ids("1001", "house_img_effect", "effect_id"));
            Assert.Equal("images/effect/" + ids[1] + ".png", (string)Item("empty_houses", "1001")["effect_img_big"]);

            // The mouse is still over row 1 from the earlier hover; deleting the cover is refused
            // and both renderings stay.
            Assert.Contains("notice: Oops,封面图片不能删除哦！", App.Do("click " + Rows + "Row(Clone)[1]/Delete"));
            Assert.Equal(2, HouseDesignManager.instance.m_EffectImage_Dict.Count);

            Hover(Rows + "Row(Clone)[0]");
            // Rows keep their order after the cover change, so row 0 is still ids[0], and deleting
            // it leaves only the cover.
            Assert.Contains("notice: 删除效果图成功", App.Do("click " + Rows + "Row(Clone)[0]/Delete"));
            Assert.Equal(new[] { ids[1] }, Ids("1001", "house_img_effect", "effect_id"));
            screen = App.Screen();
            // After the delete the panel shows a single row.
            Assert.Single(screen.Split('\n'), l => l.StartsWith(Rows) && l.Contains("/Image ("));
        }
    }
}
