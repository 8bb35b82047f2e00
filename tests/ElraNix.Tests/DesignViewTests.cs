using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Valve.VR;
using Xunit;

namespace ElraNix.Tests
{
    /// <summary>Looking around an opened design: the 3D, bird, top and VR views, walking, the mini map, highlighting the
    /// furniture under the mouse and the VR hands (from a test's controller input: there is no headset).</summary>
    public class DesignViewTests
    {
        const string P = "Canvas/MainPage/DetailPanel/Panel/", Page = "Canvas/MainPage/DesignPage/", Bar = "Canvas/MainPage/Sidebar/",
            Root = "HouseDesignManager/House Root/";

        /// <summary>Opens the first hot design (201, in house 102: 10.95 m square, the ceiling at 2.8 m), the first person at
        /// (0, 1.66, -2.74) looking north-east.</summary>
        static void OpenTheFirstHotDesign()
        {
            App.Start();
            App.Login();
            App.Do("click DesignTab", "click Canvas/MainPage/Lists/Designs/Hot/Grid/Card0/Image", "click " + P + "Scene/Download", "wait 1",
                "click " + P + "Scene/Container/Design");
        }

        static string Line(string scene, string path) { return scene.Split('\n').FirstOrDefault(l => l.StartsWith(path + " (")); }

        static void Hold(KeyCode key, float seconds) { Input.SetKey(key, true); World.Wait(seconds); Input.SetKey(key, false); }

        /// <summary>The mouse on a point of the world as the main camera shows it.</summary>
        static string MouseOn(Vector3 point)
        {
            var p = Camera.main.WorldToScreenPoint(point);
            return string.Format(CultureInfo.InvariantCulture, "mouse {0:0} {1:0}", p.x, p.y);
        }

        [Fact]
        public void TheBirdAndTopViewsLookDownOnTheHouseWithoutItsCeilingAndVRWithoutAHeadsetShows3D()
        {
            OpenTheFirstHotDesign();
            var scene = App.Do("click " + Page + "BirdView", "scene");
            // 45 degrees down from the south, far enough back for the whole house
            Assert.Contains("BirdViewCamera (0.00, 13.70, -12.35)", scene);
            Assert.Equal(45f, World.Find("BirdViewCamera").transform.eulerAngles.x, 2);
            Assert.DoesNotContain("House/Ceiling", scene);
            Assert.DoesNotContain("FirstPerson", scene);
            Assert.Equal(new Color(0.13f, 0.59f, 0.95f, 1), World.Find(Page + "BirdView").GetComponent<Image>().color);

            scene = App.Do("click " + Page + "TopView", "scene");
            Assert.Contains("VerticalViewCamera (0.00, 13.32, 0.00)", scene);
            Assert.Equal(90f, World.Find("VerticalViewCamera").transform.eulerAngles.x, 2);
            Assert.DoesNotContain("BirdViewCamera", scene);
            Assert.DoesNotContain("House/Ceiling", scene);

            scene = App.Do("click " + Page + "View3D", "scene");
            Assert.Contains("House/Ceiling (0.00, 2.80, 0.00)", scene);
            Assert.Contains("FirstPerson/Main Camera (0.00, 1.66, -2.74)", scene);
            Assert.DoesNotContain("VerticalViewCamera", scene);

            // no headset: a notice, the 3D view stays, and it is the view the next one leaves
            var screen = App.Do("click " + Page + "VR", "screen");
            Assert.Contains("Canvas/Snackbar/Text \"需要先连接HTC VIVE 才能使用VR漫游功能哦！\"", screen);
            scene = App.Do("click " + Page + "BirdView", "scene");
            Assert.DoesNotContain("FirstPerson", scene);
            Assert.DoesNotContain("House/Ceiling", scene);

            // leaving the design from there puts the first person back
            scene = App.Do("click " + Page + "Exit", "scene");
            Assert.Contains("FirstPerson/Main Camera", scene);
            Assert.DoesNotContain("BirdViewCamera", scene);
        }

        [Fact]
        public void WalkingMovesTheFirstPersonWhereTheCameraLooksAndTheRightButtonTurnsIt()
        {
            OpenTheFirstHotDesign();
            Hold(KeyCode.W, 0.5f);
            Assert.Equal("FirstPerson/Main Camera (1.41, 1.66, -1.33)", Line(App.Do("scene"), "FirstPerson/Main Camera"));

            // dragging with the right button turns the camera (15 degrees a tenth of the mouse's move), back to south
            App.Do("mouse 640 100", "press 1", "mouse 730 100", "release 1");
            Assert.Equal(180f, World.Find("FirstPerson/Main Camera").transform.eulerAngles.y, 2);
            Assert.Equal(0f, World.Find("FirstPerson/Main Camera").transform.eulerAngles.x, 2);
            Hold(KeyCode.DownArrow, 0.25f);
            Assert.Equal("FirstPerson/Main Camera (1.41, 1.66, -0.37)", Line(App.Do("scene"), "FirstPerson/Main Camera"));

            // the south wall stops the walk
            Hold(KeyCode.UpArrow, 3);
            Assert.Equal("FirstPerson/Main Camera (1.41, 1.66, -5.12)", Line(App.Do("scene"), "FirstPerson/Main Camera"));
        }

        [Fact]
        public void TheMiniMapFollowsTheFirstPersonZoomsWithTheWheelAndADoubleClickTakesHimThere()
        {
            OpenTheFirstHotDesign();
            var screen = App.Screen();
            Assert.Contains(Bar + "MiniMap/Close <Button>", screen);
            Assert.Contains(Bar + "AlbumOpen <Button>", screen);
            Assert.DoesNotContain(Bar + "MiniMapOpen", screen);
            // above the first person by 80% of the ceiling's 10.95 m
            var map = World.Find(Bar + "MiniMap/MapCamera").GetComponent<Camera>();
            Assert.Equal(new Vector3(0, 10.42f, -2.74f).ToString(), map.transform.position.ToString());

            // the wheel over the map (right-hand side, 300 pixels square, centred at 1120, 520) brings it a metre down
            Input.SetMousePosition(new Vector3(1120, 520, 0));
            Input.SetScroll(new Vector2(0, 1));
            World.Frames(2);
            Assert.Equal(7.76f, map.orthographicSize, 3);
            Assert.Equal(9.42f, map.transform.position.y, 2);

            // a double click a tenth of the map right and a fifth up; a third quick click is a single one
            var scene = App.Do("mouse 1150 580", "press 0", "release 0", "press 0", "release 0", "mouse 1090 460", "press 0", "release 0", "scene");
            Assert.Equal("FirstPerson (1.55, 1.66, 0.36)", Line(scene, "FirstPerson"));
            World.Frames(1);
            Assert.Equal(new Vector3(1.552f, 9.42f, 0.36f).ToString(), map.transform.position.ToString());

            screen = App.Do("click " + Bar + "MiniMap/Close", "screen");
            Assert.DoesNotContain(Bar + "MiniMap/", screen);
            screen = App.Do("click " + Bar + "MiniMapOpen", "click " + Bar + "AlbumOpen", "screen");
            Assert.Contains(Bar + "MiniMap/Close <Button>", screen);
            Assert.Contains(Bar + "Album/Close <Button>", screen);
            Assert.DoesNotContain(Bar + "AlbumOpen", screen);
        }

        [Fact]
        public void TheFurnitureUnderTheMouseGlowsAndTheSelectedOneIsHighlightedRed()
        {
            OpenTheFirstHotDesign();
            var sofa = World.Find(Root + "sofa_leather_011");
            var glow = sofa.GetComponent<HighlightableObject>();
            App.Do(MouseOn(sofa.GetComponent<Collider>().bounds.center));
            Assert.True(glow.isConstantOn);
            Assert.Equal(Color.yellow, glow.constantColor);

            App.Do("press 0", "release 0");
            Assert.Equal(Color.red, glow.constantColor);
            Assert.Equal(1f, glow.transitionValue);
            // it stays highlighted when the mouse leaves, until a click on the floor
            App.Do("mouse 640 100");
            Assert.True(glow.isConstantOn);
            App.Do("press 0", "release 0");
            Assert.False(glow.isConstantOn);
            Assert.Equal(0f, glow.transitionValue);
        }

        [Fact]
        public void TheVRHandsShowFurnitureInfoGrabAndThrowWalkAndGoBackTo3D()
        {
            OpenTheFirstHotDesign();
            // with a headset (which only a test connects) VR puts up the rig
            OpenVR.ConnectHeadset(true);
            App.Do("click " + Page + "VR");
            var rig = World.Find("VRView(Clone)");
            var right = rig.GetComponentInChildren<SHandController_3DEvent>();
            var left = rig.GetComponentInChildren<SHandController_Move>();
            const string Info = "VRView(Clone)/CameraRig/Controller (left)/FurnitureDetailedInfo/";

            // pointing at the sofa and pulling the trigger shows its info on the left hand
            right.transform.position = new Vector3(-2.74f, 1.2f, 0.5f);
            right.transform.LookAt(World.Find("House/Sofa").transform);
            World.Frames(1);
            // the hand entering it makes it the hovered piece and starts the guide to look at and carry it
            Assert.Same(World.Find("House/Sofa").GetComponent<Furniture>(), Furniture.s_pSelectFurniture);
            Assert.Equal(UIGuide_Manage.prompt.watchAndGrabFurniture, UIGuide_Manage.instance.GetGuideMode());
            Assert.Contains("VRView(Clone)/GuidePrompt/Text \"选中并扣动扳机可查看家具信息\\n按住手柄两侧按钮可移动家具\"", App.Screen());
            right.RaiseTriggerClicked();
            right.RaiseTriggerUnclicked();
            var screen = App.Screen();
            Assert.Contains(Info + "Name \"北欧之家布艺沙发1号\"", screen);
            Assert.Contains(Info + "Size \"200cm*90cm*85cm\"", screen);
            Assert.Contains(Info + "Icon (Sofa 128x128)", screen);
            Assert.Contains(Info + "AddShoppingCart/Text \"添加购物车\"", screen);

            screen = App.Do("click " + Info + "AddShoppingCart", "screen");
            Assert.Contains(Info + "AddShoppingCart <Button> (btnShoppingCart1_260_60)", screen);
            Assert.Contains(Info + "AddShoppingCart/Text \"已添加购物车\"", screen);

            // the next piece can be added again
            right.transform.LookAt(World.Find("House/Bed").transform);
            World.Frames(1);
            right.RaiseTriggerClicked();
            screen = App.Screen();
            Assert.Contains(Info + "Name \"北欧之家双人床1号\"", screen);
            Assert.Contains(Info + "AddShoppingCart <Button> (btnShoppingCart0_260_60)", screen);
            Assert.Contains(Info + "AddShoppingCart/Text \"添加购物车\"", screen);

            // the grip takes the sofa along with the hand and lets it go into the house again
            right.transform.LookAt(World.Find("House/Sofa").transform);
            World.Frames(1);
            right.RaiseGripped();
            right.transform.position += Vector3.right;
            World.Frames(1);
            Assert.Contains("VRView(Clone)/CameraRig/Controller (right)/Sofa (-1.74, 0.00, 3.24)", App.Do("scene"));
            right.RaiseUngripped();
            World.Frames(2);
            Assert.Contains("House/Sofa (-1.74, 0.00, 3.24)", App.Do("scene"));
            Assert.NotNull(World.Find("House/Sofa").GetComponent<Rigidbody>());

            // the thumb forward on the left pad walks a metre a second where the head looks
            left.RaisePadTouched(0, 1);
            World.Wait(1);
            left.RaisePadUntouched();
            World.Wait(1);
            Assert.Equal(1f, World.Find("VRView(Clone)/CameraRig").transform.position.z, 1);

            // a hand lost from tracking comes back after eight seconds
            left.gameObject.SetActive(false);
            World.Wait(8.5f);
            Assert.True(left.gameObject.activeSelf);

            // the menu button goes back to 3D: the rig comes down
            right.RaiseMenuClicked();
            right.RaiseMenuUnclicked();
            World.Frames(2);
            var scene = App.Do("scene");
            Assert.Contains("FirstPerson", scene);
            Assert.DoesNotContain("VRView(Clone)", scene);
        }

        [Fact]
        public void TheVRGripLetsGoOfAPieceThatStandsAtTheScenesRoot()
        {
            // house 101's scene with its sofa at the root of the scene, not under House
            var dir = System.IO.Path.Combine(System.AppContext.BaseDirectory, "bundles", "scenes");
            var bundle = System.Text.Json.Nodes.JsonNode.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(dir, "house_101.assetbundle"))
                .Replace("@House/Sofa", "@Sofa"));
            bundle["name"] = "house_101_root";
            var objects = bundle["scenes"]["house_101"].AsArray();
            var house = objects[0]["children"].AsArray();
            var sofa = house.First(o => (string)o["name"] == "Sofa");
            house.Remove(sofa);
            objects.Add(sofa);
            System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "house_101_root.assetbundle"), bundle.ToJsonString());
            App.Start();
            App.Server.State.Root["house_details"]["101"]["asset_win"] = "assets/scenes/win/house_101_root.assetbundle";
            App.Login();
            const string H = "Canvas/MainPage/Lists/HouseDetails/";
            App.Do("click HouseTab", "click Canvas/MainPage/Lists/Houses/Grid/Card0/Image", "click " + H + "Scene/Download", "wait 1", "click " + H + "Scene/Design");
            OpenVR.ConnectHeadset(true);
            App.Do("click " + Page + "VR");
            var right = World.Find("VRView(Clone)").GetComponentInChildren<SHandController_3DEvent>();

            right.transform.position = new Vector3(-2.36f, 1.2f, 0.5f);
            right.transform.LookAt(World.Find("Sofa").transform);
            World.Frames(1);
            right.RaiseGripped();
            Assert.Same(right.transform, World.Find("Sofa").transform.parent);
            right.RaiseUngripped();
            World.Frames(2);
            Assert.Null(World.Find("Sofa").transform.parent);
            Assert.NotNull(World.Find("Sofa").GetComponent<Rigidbody>());
        }
    }
}
