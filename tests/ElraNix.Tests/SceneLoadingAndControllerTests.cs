/*
 * Loads an AR scene from an asset bundle written to disk, once through RunScript and once through
 * GalbevelUIManager.LoadArScene running on a coroutine host. The tests check that the scene
 * becomes active, which objects survive the load and that the bundle is unloaded afterwards. A
 * last test drives per-frame highlight and motion controllers with keys, a click and elapsed time.
 */
using System.IO;
using System.Linq;
using PelteVio;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace ElraNix.Tests
{
    public class SceneLoadingAndControllerTests
    {
        /// <summary>
        /// The bundle as the tests write it: one scene, ARRoom, whose root Room has a child Floor,
        /// the object looked for after loading.
        /// </summary>
        const string Bundle = "{\"name\": \"ar\", \"scenes\": {\"ARRoom\": [{\"name\": \"Room\", \"children\": [{\"name\": \"Floor\"}]}]}}";

        /// <summary>Writes the bundle to the streaming assets and to RunScript's folder (fixed at its first use, so an earlier test's).</summary>
        static void WriteBundle(string bundle)
        {
            foreach (var folder in new[] { Application.streamingAssetsPath, RunScript.PathURL.Substring("file://".Length) })
            {
                Directory.CreateDirectory(folder);
                File.WriteAllText(folder + "/JXRD_D_p.assetBundle", bundle);
            }
        }

        static void WriteBundle() { WriteBundle(Bundle); }

        [Fact]
        public void RunScriptLoadsTheBundledSceneAndKeepsTheARRoot()
        {
            World.Start("RunScriptTest", WriteBundle);
            Assert.True(World.Until(() => SceneManager.GetActiveScene().name == "ARRoom", 10));
            Assert.NotNull(GameObject.Find("Room/Floor"));
            // The AR root outlives the scene change, while the Runner object does not.
            Assert.NotNull(GameObject.Find("AR"));
            Assert.Null(GameObject.Find("Runner"));
        }

        [Fact]
        public void RunScriptOnTheARRootReleasesTheBundleOnceTheSceneIsIn()
        {
            World.Start(null, WriteBundle);
            // on the root that it keeps across the scene load, its load runs to the end
            new GameObject("AR").AddComponent<RunScript>();
            Assert.True(World.Until(() => SceneManager.GetActiveScene().name == "ARRoom", 10));
            Assert.True(World.Until(() => !AssetBundle.GetAllLoadedAssetBundles().Any(), 10));
        }

        [Fact]
        public void ABundleWithoutASceneIsReleasedAndLoadsNothing()
        {
            World.Start("RunScriptTest", () => WriteBundle("{\"name\": \"ar\"}"));
            new GameObject("host").AddComponent<CoroutineHost>().StartCoroutine(GalbevelUIManager.Instance.LoadArScene(RunScript.PathURL + "JXRD_D_p.assetBundle"));
            // The no-scene message is awaited twice, and the five extra frames give any late load
            // time to show; the bundle must still end up unloaded and the scene unchanged.
            Assert.True(World.Until(() => World.Log.Count(l => l.Contains("没有场景")) == 2, 10));
            World.Frames(5);
            Assert.Empty(AssetBundle.GetAllLoadedAssetBundles());
            Assert.Equal("RunScriptTest", SceneManager.GetActiveScene().name);
            Assert.False(World.Logged("can't be loaded") || World.Logged("Exception"));
        }

        [Fact]
        public void UIManagerLoadsTheARSceneFromItsBundle()
        {
            World.Start(null, WriteBundle);
            var host = new GameObject("host");
            // Keeping the host across the load lets its coroutine run past the scene change, which
            // the check that host still exists confirms.
            Object.DontDestroyOnLoad(host);
            var runner = host.AddComponent<CoroutineHost>();
            runner.StartCoroutine(GalbevelUIManager.Instance.LoadArScene("file://" + Application.streamingAssetsPath + "/JXRD_D_p.assetBundle"));
            Assert.True(World.Until(() => SceneManager.GetActiveScene().name == "ARRoom", 10));
            var room = GameObject.Find("Room");
            Assert.NotNull(room);
            Assert.NotNull(GameObject.Find("host"));
            // Waiting for the first bundle to be released lets the same file load a second time;
            // the old Room is then destroyed (it compares equal to null) and a new one appears.
            Assert.True(World.Until(() => !AssetBundle.GetAllLoadedAssetBundles().Any(), 10));
            runner.StartCoroutine(GalbevelUIManager.Instance.LoadArScene("file://" + Application.streamingAssetsPath + "/JXRD_D_p.assetBundle"));
            Assert.True(World.Until(() => room == null && GameObject.Find("Room") != null, 10));
            Assert.False(World.Logged("can't be loaded") || World.Logged("Exception"));
        }

        [Fact]
        public void ControllersDoTheirPerFrameWork()
        {
            World.Start("Controllers");
            var glow = World.Find("Glow").GetComponent<HighlightableObject>();
            // Holding Tab for one frame turns the glow's constant highlight on, and after half a
            // second it has faded fully in; Z turns it off at once.
            Input.SetKey(KeyCode.Tab, true);
            World.Frames(1);
            Input.SetKey(KeyCode.Tab, false);
            Assert.True(glow.isConstantOn);
            World.Wait(0.5f);
            Assert.Equal(1f, glow.transitionValue);
            Input.SetKey(KeyCode.Z, true);
            World.Frames(1);
            Input.SetKey(KeyCode.Z, false);
            Assert.False(glow.isConstantOn);
            Assert.Equal(0f, glow.transitionValue);

            Assert.True(World.Find("Wall").GetComponent<HighlightableObject>().occluder);
            Assert.False(World.Find("Occluder").GetComponent<HighlightableObject>().occluder);
            // A click at these pixels turns the Occluder object's occluder flag on, a flag the
            // Wall has from the start.
            App.Do("mouse 1100 655", "press 0", "release 0");
            Assert.True(World.Find("Occluder").GetComponent<HighlightableObject>().occluder);

            var spectrum = World.Find("Spectrum").GetComponent<HighlightableObject>();
            var before = spectrum.constantColor;
            // Over ten frames the spectrum object's constant colour changes while its highlight
            // stays fully on.
            World.Frames(10);
            Assert.NotEqual(before, spectrum.constantColor);
            Assert.Equal(1f, spectrum.transitionValue);

            World.Wait(1f);
            Assert.InRange(World.Find("Spinner").transform.eulerAngles.y, 40f, 60f);
            var mover = World.Find("Mover").transform.position;
            // Mover follows x = 1 + 2 sin(1.2 t) at y 0, checked to three decimals; at t = 1.5 s
            // this gives 1 + 2 sin 1.8 ≈ 2.948.
            Assert.Equal(1f + 2f * Mathf.Sin(1.2f * Time.time), mover.x, 3);
            Assert.Equal(0f, mover.y);
        }
    }
}
