using System.Linq;
using System.Reflection;
using Assets.Plugins.GalbevelObjectPlacement.Scripts.Rules;
using Assets.Plugins.GalbevelObjectPlacement.Scripts.Targets;
using UnityEngine;
using Vectrosity;
using Xunit;

namespace ElraNix.Tests
{
    /// <summary>The design mode's furniture: a product card dragged into the room, a model downloaded and placed from
    /// the lists, selecting, moving, snapping and turning by the placement rules, and deleting with the Delete key.</summary>
    public class PlacementTests
    {
        /// <summary>Opens the first hot design (201, house 102): the camera stands at (0, 1.66, -2.74) looking level,
        /// turned 45 degrees; the mouse keeps to the left panel and the lower right, away from the toolbar's clutter
        /// in the middle of the screen.</summary>
        static void OpenDesign()
        {
            App.Start();
            App.Login();
            App.Do("click DesignTab", "click Canvas/MainPage/Lists/Designs/Hot/Grid/Card0/Image",
                "click Canvas/MainPage/DetailPanel/Panel/Scene/Download", "wait 1", "click Canvas/MainPage/DetailPanel/Panel/Scene/Container/Design");
        }

        [Fact]
        public void AProductCardDraggedOutOfTheLeftPanelBringsItsModelWhereItIsLetGo()
        {
            OpenDesign();
            App.Do("click Canvas/MainPage/DesignPage/BirdView", "click Canvas/MainPage/LeftPanel/Mall", "wait 1");
            // in the bird view, out of the panel into the sky above the house, where the mouse's ray meets nothing
            App.Do("mouse 40 660", "press 0", "mouse 800 700", "wait 0.2");
            // a box of the product's 200cm*90cm*85cm follows the mouse while the model downloads
            var agent = World.Find("GalbevelModelLoderAgent(Clone)");
            Assert.Equal(new Vector3(2f, 0.85f, 0.9f), agent.GetComponent<BoxCollider>().size);

            var scene = App.Do("mouse 800 300", "wait 0.2", "release 0", "wait 1", "scene");
            Assert.Contains("sofa_fabric_01(Clone)(Clone) (4.54, 0.00, -1.06)", scene);
            Assert.DoesNotContain("GalbevelModelLoderAgent", scene);
            var model = World.Find("sofa_fabric_01(Clone)(Clone)");
            Assert.NotNull(model.GetComponent<Target_UnityBoxCollider>());
            var data = model.GetComponent<ProductBaseDataBehaviour>().productBaseData;
            Assert.Equal("501", data.goods_id);
            Assert.Same(model, HouseDesignManager.instance.data_obj_list_dict[data].Single());
        }

        [Fact]
        public void AModelDownloadedFromItsCardStandsInTheRoomWhenChosen()
        {
            OpenDesign();
            const string Card = "Canvas/MainPage/LeftPanel/DesignList/Products/Grid/Card1/Model";
            Assert.Contains(Card + "/Text \"开始下载\"", App.Screen());
            Assert.Contains(Card + "/Text \"选择使用\"", App.Do("click " + Card, "screen"));
            Assert.Contains("assets.example/windows54/sofa_fabric_02.assetbundle", App.Server.Requests);

            var scene = App.Do("click " + Card, "scene");
            Assert.Contains("HouseDesignManager/House Root/sofa_fabric_020 (0.00, 0.00, 0.00)", scene);
            var model = World.Find("HouseDesignManager/House Root/sofa_fabric_020");
            Assert.NotNull(model.GetComponent<Target_UnityBoxCollider>());
            Assert.Equal("502", model.GetComponent<ProductBaseDataBehaviour>().productBaseData.goods_id);
        }

        [Fact]
        public void AMallCardListedWhileItsModelDownloadsForAnotherCardPlacesItOnceDownloaded()
        {
            OpenDesign();
            // the design list's card starts 502's download; the mall lists 502 while it loads
            World.Click("Canvas/MainPage/LeftPanel/DesignList/Products/Grid/Card1/Model");
            App.Do("click Canvas/MainPage/LeftPanel/Mall", "wait 1");
            var scene = App.Do("click Canvas/MainPage/LeftPanel/MallList/Products/Grid/Card1/Download", "scene");
            Assert.Contains("HouseDesignManager/House Root/sofa_fabric_020 (0.00, 0.00, 0.00)", scene);
        }

        /// <summary>A line a placement rule keeps (privately) for the selection or the candidate edges.</summary>
        static VectorLine Line(Target_UnityBoxCollider target, string rule, string field)
        {
            var r = target.Rules.Values.First(v => v.GetType().Name == rule);
            return (VectorLine)r.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(r);
        }

        [Fact]
        public void APressSelectsFurnitureWithItsLinesItFollowsTheFloorAndAReleaseOverTheFloorDeselectsIt()
        {
            OpenDesign();
            const string Sofa = "HouseDesignManager/House Root/sofa_leather_011";
            var target = World.Find(Sofa).GetComponent<Target_UnityBoxCollider>();
            // pressed on its front, away from the move handles at its foot
            App.Do("mouse 538 251", "press 0");
            Assert.True(target.IsSelected);
            Assert.True(Line(target, "Role_Selected_linebox", "lineBoxCollider").active);
            Assert.True(Line(target, "Role_Selected_linealignment", "lineHelp").active);

            // it keeps the grab point: its foot goes where the mouse moved the point under its foot
            var scene = App.Do("mouse 560 200", "wait 0.2", "release 0", "scene");
            Assert.Contains(Sofa + " (2.24, 0.00, 1.41)", scene);
            Assert.True(target.IsSelected);

            App.Do("mouse 800 50", "press 0", "release 0", "wait 0.1");
            Assert.False(target.IsSelected);
            Assert.False(Line(target, "Role_Selected_linebox", "lineBoxCollider").active);
            Assert.False(Line(target, "Role_Selected_linealignment", "lineHelp").active);
        }

        [Fact]
        public void ASofaBroughtBesideAnotherTurnsLikeItWhenAskedAndSnapsToItsEdgeWithLeftControl()
        {
            OpenDesign();
            // a leather sofa like the design's turned one, from the mall's second page, let go 5 cm in front of it
            App.Do("click Canvas/MainPage/LeftPanel/Mall", "wait 1", "click Canvas/MainPage/LeftPanel/MallList/Products/PageBar/Next", "wait 1");
            App.Do("mouse 40 550", "press 0", "mouse 489 157", "wait 0.5", "release 0", "wait 1");
            var sofa = World.Find("sofa_leather_01(Clone)(Clone)").transform;
            Assert.Equal(1.74f, sofa.position.z, 2);

            var screen = App.Do("mouse 580 244", "press 0", "wait 0.3", "screen");
            Assert.Contains("GalbevelUIDialog_MessageBox(Clone)/message \"检测到一个其它类似对象  是否自动旋转到其它对象角度\"", screen);
            App.Do("release 0", "click GalbevelUIDialog_MessageBox(Clone)/ok");
            Assert.Equal(180f, sofa.eulerAngles.y, 2);

            // held down with LeftControl it shows the edges within 10 cm, and let go it moves onto them
            Input.SetKey(KeyCode.LeftControl, true);
            try
            {
                App.Do("press 0", "wait 0.1");
                var edges = Line(sofa.GetComponent<Target_UnityBoxCollider>(), "Rule_MoveOnGround_intelligent", "line");
                Assert.True(edges.active);
                Assert.NotEmpty(edges.points3);
                App.Do("release 0");
            }
            finally { Input.SetKey(KeyCode.LeftControl, false); }
            Assert.Equal(2.74f, sofa.position.x, 3);
            Assert.Equal(1.79f, sofa.position.z, 3);
        }

        /// <summary>A camera, a floor and two 1 m boxes as placement targets, A at the origin and B beside it at x, turned
        /// by their yaws, both standing on the floor or lifted.</summary>
        static Target_UnityBoxCollider[] Boxes(float x, float yawA, float yawB, float lift = 0)
        {
            World.Start();
            new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            var floor = new GameObject("Floor").AddComponent<BoxCollider>();
            floor.center = new Vector3(0, -0.05f, 0);
            floor.size = new Vector3(10, 0.1f, 10);
            var boxes = new[] { Box("A", new Vector3(0, lift, 0), yawA), Box("B", new Vector3(x, lift, 0), yawB) };
            World.Frames(1);
            return boxes;
        }

        static Target_UnityBoxCollider Box(string name, Vector3 at, float yaw)
        {
            var go = new GameObject(name);
            go.transform.position = at;
            go.transform.rotation = Quaternion.Euler(0, yaw, 0);
            go.AddComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
            return go.AddComponent<Target_UnityBoxCollider>();
        }

        [Fact]
        public void WithLeftControlATargetOnTheGroundSnapsToANeighboursEdgeWithinTheDistance()
        {
            // turned boxes 5 cm apart snap to touch; 15 cm apart they stay; lifted off the floor (no ground) they stay
            foreach (var c in new[] { new { gap = 0.05f, lift = 0f, x = 1f }, new { gap = 0.15f, lift = 0f, x = 1.15f }, new { gap = 0.05f, lift = 0.15f, x = 1.05f } })
            {
                var b = Boxes(1 + c.gap, 90, 90, c.lift)[1];
                b.IsSelected = true;
                Input.SetKey(KeyCode.LeftControl, true);
                var rule = b.GetRule<Rule_MoveOnGround_intelligent>();
                rule.UpdateCheck();
                rule.CheckedDo();
                Input.SetKey(KeyCode.LeftControl, false);
                Assert.Equal(c.x, b.transform.position.x, 3);
                Assert.Equal(0f, b.transform.position.z, 3);
            }
        }

        [Fact]
        public void ARightPressBesideATurnedNeighbourTurnsToFaceItAlikeWhenAsked()
        {
            var a = Boxes(1.1f, 0, 30)[0];
            UserActions.PointerDown(a.gameObject, 1);
            World.Frames(2);
            Assert.Contains("GalbevelUIDialog_MessageBox(Clone)/message \"检测到一个其它类似对象  是否自动旋转到其它对象角度\"", UserActions.Screen());
            World.Click("GalbevelUIDialog_MessageBox(Clone)/ok");
            Assert.Equal(30f, a.transform.eulerAngles.y, 2);
        }

        [Fact]
        public void ADraggedTargetPassesOverItsOwnChildCollidersAndStopsWhenLetGo()
        {
            // the camera looks down at A's foot over a cushion, a child collider standing out in front of it
            var a = Boxes(3, 0, 0)[0];
            Camera.main.transform.position = new Vector3(0, 3, -5);
            Camera.main.transform.LookAt(Vector3.zero);
            var cushion = new GameObject("Cushion").AddComponent<BoxCollider>();
            cushion.transform.SetParent(a.transform, false);
            cushion.center = new Vector3(0, 0.3f, -0.7f);
            cushion.size = new Vector3(1, 0.6f, 0.4f);
            a.IsSelected = true;
            Input.SetMousePosition(Camera.main.WorldToScreenPoint(Vector3.zero));
            // a drag started at once, then a press and a release on A
            a.GetRule<Rule_MoveOnGround_intelligent>().StartDragImmediate();
            World.Wait(0.3f);
            Assert.Equal(0f, a.transform.position.z, 3);
            UserActions.PointerDown(a.gameObject);
            World.Wait(0.3f);
            Assert.Equal(0f, a.transform.position.z, 3);
            Assert.Equal(0f, a.transform.position.y, 3);
            UserActions.PointerUp(a.gameObject);
            Input.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(2, 0, 1)));
            World.Wait(0.3f);
            Assert.Equal(0f, a.transform.position.x, 3);
        }

        [Fact]
        public void TheDeleteKeyRemovesSelectedFurnitureAndOnlyHidesAPresetProduct()
        {
            OpenDesign();
            var sofa = World.Find("HouseDesignManager/House Root/sofa_leather_011");
            var scene = App.Do("mouse 538 251", "press 0", "release 0", "key Delete", "scene");
            Assert.DoesNotContain("sofa_leather_011", scene);
            Assert.True(sofa == null);
            Assert.DoesNotContain(HouseDesignManager.instance.data_obj_list_dict.Values, list => list.Contains(sofa));
            Assert.Equal(3, HouseDesignManager.instance.data_obj_list_dict.Values.Sum(list => list.Count));

            // the bed of the house's scene (under the lower right of the screen); the deleted sofa is no longer deselected
            int destroyed = 0;
            System.EventHandler<Target_UnityBoxCollider.SelecteEventArgs> count = (s, e) => { if (e.selected == null) destroyed++; };
            Target_UnityBoxCollider.OnAnyDeSelectedEvent += count;
            try { scene = App.Do("mouse 1000 100", "press 0", "release 0", "key Delete", "scene"); }
            finally { Target_UnityBoxCollider.OnAnyDeSelectedEvent -= count; }
            Assert.Equal(0, destroyed);
            Assert.DoesNotContain("House/Bed", scene);
            var bed = ElraNix.Pack.PreSceneManager.instance.productList[2];
            Assert.True(bed != null);
            Assert.False(bed.activeSelf);
        }
    }
}
