/*
 * Drives the running app through scripted App.Do commands (clicks, waits and text dumps of the
 * screen or the scene) against a test server whose request log and JSON state the assertions read
 * back. The tests follow a house or design from its details through the scene bundle download, the
 * design page that places the saved furniture and the first-person camera, the ways out of that
 * page, clearing the local cache, and a bundle that holds no scene. Every test calls App.Start and
 * then App.Login before clicking; server data is changed between the two when a test needs it.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Assets.Plugins.GalbevelObjectPlacement.Scripts.Targets;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace ElraNix.Tests
{
    /// <summary>The design mode's loading: a house's scene bundle downloaded from the details and kept in the cache, a
    /// saved design opened in 3D (the house scene, its furniture, preset products and first-person view) on the design
    /// page, leaving it, and clearing the cache.</summary>
    public class DesignTests
    {
        /// <summary>
        /// Prefixes joined with element names to form the paths that App.Do clicks and the dumps
        /// list: L is the lists area, H the house details under it, P the detail panel, Page the
        /// design page and Root the parent of the placed furniture.
        /// </summary>
        const string L = "Canvas/MainPage/Lists/", H = L + "HouseDetails/", P = "Canvas/MainPage/DetailPanel/Panel/",
            Page = "Canvas/MainPage/DesignPage/", Root = "HouseDesignManager/House Root/";

        /// <summary>Opens the first hot design (201, made in house 102) in the detail panel and downloads its scene.</summary>
        static void DownloadTheFirstHotDesign()
        {
            // The one-second wait lets the download finish, because the panel's
            // Scene/Container/Design button only shows after it; callers click that button next.
            App.Do("click DesignTab", "click " + L + "Designs/Hot/Grid/Card0/Image", "click " + P + "Scene/Download", "wait 1");
        }

        /// <summary>
        /// Counts exact entries of the server's request log for one bundle on the Windows scene
        /// path, so an open served from the cache adds nothing and each download adds one; a
        /// download, a cache clear and a second download of house_102 give 2.
        /// </summary>
        static int BundleRequests(string file) { return App.Server.Requests.Count(r => r == "api.example/assets/scenes/win/" + file); }

        [Fact]
        public void ADownloadedSceneStaysAcrossStartsAndOpensFromTheCache()
        {
            App.Start();
            App.Login();
            App.Do("click HouseTab", "click " + L + "Houses/Grid/Card0/Image", "click " + H + "Scene/Download", "wait 1");
            Assert.Equal(1, BundleRequests("house_101.assetbundle"));

            // The restart keeps the app's stored data, so the bundle from the first download is
            // still there; the count of zero at the end shows the request log begins anew with
            // this start.
            App.Start(keepData: true);
            App.Login();
            var screen = App.Do("click HouseTab", "click " + L + "Houses/Grid/Card0/Image", "screen");
            Assert.Contains(H + "Scene/Design/Text \"开始设计\"", screen);
            Assert.DoesNotContain(H + "Scene/Download", screen);
            var scene = App.Do("click " + H + "Scene/Design", "scene");
            Assert.Contains("House/Floor (0.00, 0.00, 0.00)", scene);
            Assert.Equal(0, BundleRequests("house_101.assetbundle"));
        }

        [Fact]
        public void OpeningADesignPlacesItsFurnitureAtTheSavedPlacesOnTheDesignPage()
        {
            App.Start();
            App.Login();
            DownloadTheFirstHotDesign();
            App.Do("click " + P + "Scene/Container/Design");

            var screen = App.Screen();
            Assert.Contains(Page + "Exit/Text \"退出设计\"", screen);
            Assert.Contains(Page + "View3D/Text \"3D视角\"", screen);
            Assert.Contains("Canvas/MainPage/Sidebar/AlbumOpen/Text \"户型图\"", screen);
            Assert.DoesNotContain("Canvas/MainPage/Lists", screen);
            Assert.DoesNotContain("Canvas/MainPage/DetailPanel", screen);

            var scene = App.Do("scene");
            Assert.Contains("House/WallNorth (0.00, 1.40, 5.47)", scene);
            Assert.Contains("House/Ceiling (0.00, 2.80, 0.00)", scene);
            // Placed pieces hang under Root at their saved places; the two chairs stand 0.8 m
            // either side of the table's x of -2.74, at -3.54 and -1.94.
            Assert.Contains(Root + "sofa_leather_011 (2.74, 0.00, 2.74)", scene);
            Assert.Contains(Root + "table_round_012 (-2.74, 0.00, -2.74)", scene);
            Assert.Contains(Root + "chair_wood_013 (-3.54, 0.00, -2.74)", scene);
            Assert.Contains(Root + "chair_wood_014 (-1.94, 0.00, -2.74)", scene);
            Assert.Contains("assets.example/windows54/chair_wood_01.assetbundle", App.Server.Requests);
            var chair = World.Find(Root + "chair_wood_013");
            Assert.Equal(90f, chair.transform.eulerAngles.y, 2);
            Assert.Equal(0.001f, chair.transform.localScale.x, 6);
            // the model is the product's 45cm*50cm*90cm, turned a quarter
            var size = chair.GetComponent<Renderer>().bounds.size;
            // Renderer bounds are measured on the world axes, so the quarter turn puts the 50 cm
            // side on x and the 45 cm side on z; rounding to three decimals keeps float noise out
            // of the comparison.
            Assert.Equal(new[] { 0.5f, 0.9f, 0.45f }, new[] { size.x, size.y, size.z }.Select(v => (float)System.Math.Round(v, 3)));
            Assert.Equal("北欧之家实木餐椅1号", chair.GetComponent<ProductBaseDataBehaviour>().productBaseData.goods_name);
            Assert.NotNull(chair.GetComponent<Target_UnityBoxCollider>());

            // the preset products: the sofa moved, the tea table removed, the bed turned; each with its product
            Assert.Contains("House/Sofa (-2.74, 0.00, 3.24)", scene);
            Assert.DoesNotContain("House/TeaTable", scene);
            Assert.Equal(90f, World.Find("House/Bed").transform.eulerAngles.y, 2);
            Assert.Equal("北欧之家布艺沙发1号", World.Find("House/Sofa").GetComponent<ProductBaseDataBehaviour>().productBaseData.goods_name);

            Assert.Contains("FirstPerson/Main Camera (0.00, 1.66, -2.74)", scene);
            Assert.Equal(45f, World.Find("FirstPerson/Main Camera").transform.eulerAngles.y, 2);

            // a design is saved into an empty house of the user's
            var empty = App.Server.State.List("empty_houses").OfType<JsonObject>().Single();
            // Single fails unless exactly one empty house exists: opening the design makes one
            // record for user 1 from design 201, and the manager takes its house_id and an mType
            // of 5.
            Assert.Equal("1", (string)empty["user_id"]);
            Assert.Equal("201", (string)empty["from_house_id"]);
            Assert.Equal((string)empty["house_id"], HouseDesignManager.instance.house_id);
            Assert.Equal(5, HouseDesignManager.instance.mType);
        }

        [Fact]
        public void PresetProductsWhoseDetailsHaveNoAnswerAreMarkedFailed()
        {
            App.Start();
            App.Login();
            DownloadTheFirstHotDesign();
            App.Server.Dropped.Add("api.example/app1/furniture/furniture_detail");
            var scene = App.Do("click " + P + "Scene/Container/Design", "scene");
            Assert.Contains(Root + "sofa_leather_011 (2.74, 0.00, 2.74)", scene);
            // The preset sofa whose details never come ends in LoadWithError, while the bundle's
            // furniture is still placed and no exception is logged.
            Assert.Equal(ElraNix.DataNotConfuser.LoadingState.LoadWithError, World.Find("House/Sofa").GetComponent<ProductBaseDataBehaviour>().m_LoadingState);
            Assert.False(World.Logged("Exception"));
        }

        [Fact]
        public void LeavingTheDesignLoadsTheEmptySceneAndBringsBackTheMainPage()
        {
            App.Start();
            App.Login();
            App.Do("click WorkTab", "click " + L + "Works/Grid/Card0/Image", "click " + H + "Scene/Download", "wait 1", "click " + H + "Scene/Design");
            // a work (type 5) is saved into itself: no empty house is made
            Assert.Equal("301", HouseDesignManager.instance.house_id);
            Assert.DoesNotContain("api.example/app1/house/house_empty", App.Server.Requests);

            // Return asks for confirmation; the affirmative button keeps the house scene and the
            // design page, as the floor and the Exit button show.
            var screen = App.Do("click Return", "screen");
            Assert.Contains("Canvas/Dialog/Body \"亲，确定直接退出设计，不进行保存么？\"", screen);
            Assert.Contains("House/Floor", App.Do("click AffirmativeButton", "scene"));
            Assert.Contains(Page + "Exit <Button>", App.Screen());

            // The dismissive button leaves: the active scene becomes "empty", no House objects
            // remain, the design page and sidebar close and the details offer Design for the
            // already cached house.
            screen = App.Do("click Return", "click DismissiveButton", "screen");
            Assert.Equal("empty", SceneManager.GetActiveScene().name);
            Assert.DoesNotContain("House/", App.Do("scene"));
            Assert.DoesNotContain(Page, screen);
            Assert.DoesNotContain("Canvas/MainPage/Sidebar", screen);
            Assert.Contains(H + "Scene/Design <Button>", screen);

            // the design page's own exit does the same, and the house opens again
            App.Do("click " + H + "Scene/Design");
            Assert.Contains("House/Floor", App.Do("scene"));
            screen = App.Do("click " + Page + "Exit", "screen");
            Assert.DoesNotContain("House/", App.Do("scene"));
            Assert.Contains(H + "Title \"客厅改造\"", screen);
        }

        [Fact]
        public void ClearingTheCacheMakesTheNextOpenDownloadAgain()
        {
            App.Start();
            App.Login();
            DownloadTheFirstHotDesign();
            var screen = App.Do("click " + P + "Scene/Container/Design", "click " + Page + "Exit", "screen");
            Assert.Contains(P + "Scene/Container/Design \"进入设计\"", screen);

            // The sixth entry of the settings dropdown, picked by index, clears the cache, and the
            // panel shows Download again at once.
            App.Do("click Settings", "click DropdownItem[5]");
            screen = App.Screen();
            Assert.Contains(P + "Scene/Download <Button>", screen);
            Assert.DoesNotContain(P + "Scene/Container/Design", screen);

            App.Do("click " + P + "Scene/Download", "wait 1", "click " + P + "Scene/Container/Design");
            Assert.Equal(2, BundleRequests("house_102.assetbundle"));
            Assert.Contains("House/Floor", App.Do("scene"));
        }

        [Fact]
        public void AHouseWhoseBundleHoldsNoSceneLetsItsBundleGoAndCanBeTriedAgain()
        {
            App.Start();
            // Writes a bundle into the test output's bundles/scenes folder holding only a name and
            // an empty prefabs map, so loading it yields no scene.
            System.IO.File.WriteAllText(System.IO.Path.Combine(System.AppContext.BaseDirectory, "bundles", "scenes", "house_none.assetbundle"),
                "{\"name\": \"house_none\", \"prefabs\": {}}");
            // Points house 101's Windows asset at that file before login, so the details fetched
            // afterwards carry the new path.
            App.Server.State.Root["house_details"]["101"]["asset_win"] = "assets/scenes/win/house_none.assetbundle";
            App.Login();
            App.Do("click HouseTab", "click " + L + "Houses/Grid/Card0/Image", "click " + H + "Scene/Download", "wait 1");
            var screen = App.Do("click " + H + "Scene/Design", "wait 1", "click " + H + "Scene/Design", "wait 1", "screen");
            Assert.False(World.Logged("Exception"));
            // Design is tried twice; the bundle has to be unloaded after the failed load, since
            // Unity will not load a bundle whose contents are already loaded, so the second try
            // depends on it.
            Assert.DoesNotContain(AssetBundle.GetAllLoadedAssetBundles(), b => b.name == "house_none");
            Assert.DoesNotContain(Page, screen);
            Assert.Contains(H + "Title \"江景花园A1\"", screen);
        }
    }
}
