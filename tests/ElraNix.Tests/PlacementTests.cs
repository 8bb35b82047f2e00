using System.Linq;
using Assets.Plugins.GalbevelObjectPlacement.Scripts.Targets;
using UnityEngine;
using Xunit;

namespace ElraNix.Tests
{
    /// <summary>The design mode's furniture: a product card dragged into the room, a model downloaded and placed from
    /// the lists, selecting, moving, snapping and turning by the placement rules, and deleting with the Delete key.</summary>
    public class PlacementTests
    {
        const string Mall = "Canvas/MainPage/LeftPanel/MallList/Products/Grid/";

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
            App.Do("click Canvas/MainPage/LeftPanel/Mall", "wait 1");
            App.Do("mouse 40 660", "press 0", "mouse 900 100", "wait 0.2");
            // out of the panel, a box of the product's 200cm*90cm*85cm follows the mouse while the model downloads
            var agent = World.Find("GalbevelModelLoderAgent(Clone)");
            Assert.Equal(new Vector3(2f, 0.85f, 0.9f), agent.GetComponent<BoxCollider>().size);

            var scene = App.Do("mouse 800 50", "wait 0.2", "release 0", "wait 1", "scene");
            Assert.Contains("sofa_fabric_01(Clone)(Clone) (2.97, 0.00, -0.98)", scene);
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
        public void TheDeleteKeyRemovesSelectedFurnitureAndOnlyHidesAPresetProduct()
        {
            OpenDesign();
            var sofa = World.Find("HouseDesignManager/House Root/sofa_leather_011");
            var scene = App.Do("mouse 538 251", "press 0", "release 0", "key Delete", "scene");
            Assert.DoesNotContain("sofa_leather_011", scene);
            Assert.True(sofa == null);
            Assert.DoesNotContain(HouseDesignManager.instance.data_obj_list_dict.Values, list => list.Contains(sofa));
            Assert.Equal(3, HouseDesignManager.instance.data_obj_list_dict.Values.Sum(list => list.Count));

            // the bed of the house's scene (under the lower right of the screen)
            scene = App.Do("mouse 1000 100", "press 0", "release 0", "key Delete", "scene");
            Assert.DoesNotContain("House/Bed", scene);
            var bed = ElraNix.Pack.PreSceneManager.instance.productList[2];
            Assert.True(bed != null);
            Assert.False(bed.activeSelf);
        }
    }
}
