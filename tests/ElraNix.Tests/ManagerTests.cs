/*
 * Exercises the UI manager, the object pool, the singleton lookup and the main-thread dispatcher
 * in a simulated world that each test resets with World.Start. Each test builds its GameObjects,
 * calls the component under test, then checks parents, active flags, object identity and logged
 * messages. World.Frames advances whole frames, because Unity only finishes an Object.Destroy at
 * the end of a frame and a destroyed object compares equal to null only after that.
 * World.UntilReal waits in real time for work done on other threads or by downloads.
 */
using System.Threading;
using Assets.Plugins.GalbevelExtension;
using PelteVio;
using UnityEngine;
using Xunit;

namespace ElraNix.Tests
{
    public class ManagerTests
    {
        [Fact]
        public void UIManagerLoadsHidesDestroysAndTracksScreensByName()
        {
            World.Start();
            var canvas = new GameObject("Canvas", typeof(Canvas));
            var ui = GalbevelUIManager.Instance;
            // LoadUI parents screens under NormalUICanvas, so the canvas has to be assigned before
            // the first load.
            ui.NormalUICanvas = canvas;

            var panel = ui.LoadUI("TestPanel");
            Assert.Same(canvas.transform, panel.transform.parent);
            Assert.Equal("TestPanel", panel.name);
            // A second load of a tracked name returns the existing object instead of making
            // another.
            Assert.Same(panel, ui.LoadUI("TestPanel"));
            Assert.Contains("Canvas/TestPanel/title \"Panel\"", UserActions.Screen());

            // HideUI deactivates the panel at once, but it is destroyed and forgotten only one
            // frame later, so the next LoadUI builds a fresh instance.
            ui.HideUI("TestPanel");
            Assert.False(panel.activeSelf);
            World.Frames(1);
            Assert.True(panel == null);
            Assert.Null(ui.GetGameObjectByName("TestPanel"));
            var again = ui.LoadUI("TestPanel");
            Assert.NotSame(panel, again);

            // The name stops being tracked at once, while the object itself disappears on the next
            // frame.
            ui.DestoryUI("TestPanel");
            Assert.Null(ui.GetGameObjectByName("TestPanel"));
            World.Frames(1);
            Assert.True(again == null);

            var own = new GameObject("x");
            ui.AddUI("Mine", own);
            // Adding under a name already tracked keeps the first object and renames it to the
            // key; "y" is not tracked.
            ui.AddUI("Mine", new GameObject("y"));
            Assert.Equal("Mine", own.name);
            Assert.Same(own, ui.GetGameObjectByName("Mine"));
            // With CanvasType.none the loaded screen gets no parent.
            var free = ui.LoadUI("TestPanel", CanvasType.none);
            Assert.Null(free.transform.parent);
            // RemoveAllUI also destroys the object added through AddUI and the parentless screen,
            // and logs no UnloadAsset.
            ui.RemoveAllUI();
            World.Frames(1);
            Assert.True(free == null && own == null);
            Assert.False(World.Logged("UnloadAsset"));
        }

        [Fact]
        public void PoolHandsOutAndTakesBackObjects()
        {
            World.Start();
            var prefab = new GameObject("row");
            var cache = new GameObject("cache").transform;
            var list = new GameObject("list").transform;
            // The constructor builds two objects under the cache up front; a third request still
            // succeeds by making a new one.
            var pool = new GameObjectPool(prefab, cache, 2);
            Assert.Equal(2, cache.childCount);
            var a = pool.GetObjFromPool(list);
            var b = pool.GetObjFromPool(list);
            var c = pool.GetObjFromPool(list);
            Assert.Equal(3, list.childCount);
            Assert.True(c.activeSelf);
            // Recycle moves the object back under the cache and deactivates it, and the next
            // request hands that same object out again.
            pool.Recycle(a);
            Assert.Same(cache, a.transform.parent);
            Assert.False(a.activeSelf);
            Assert.Same(a, pool.GetObjFromPool(list));
        }

        [Fact]
        public void SingletonsFindOrMakeTheirOneInstance()
        {
            World.Start();
            // With no loader in the scene, Instance is null and the missing-instance message is
            // logged.
            Assert.Null(Singleton<AssetBundleLoader>.Instance);
            Assert.True(World.Logged("An instance of AssetBundleLoader is needed in the scene"));
            var loader = new GameObject("loader").AddComponent<AssetBundleLoader>();
            Assert.Same(loader, Singleton<AssetBundleLoader>.Instance);
            Assert.Same(loader, AssetBundleLoader.Instance);
            // After the first loader is destroyed and a frame passes, Instance finds the second
            // one rather than keeping the dead reference.
            Object.Destroy(loader.gameObject);
            World.Frames(1);
            var second = new GameObject("loader2").AddComponent<AssetBundleLoader>();
            Assert.Same(second, AssetBundleLoader.Instance);
            // a load made with new runs on the scene's loader
            App.Server.Reset();
            var load = new AssetBundleLoader.AssetLoad("http://assets.example/windows54/sofa_fabric_02.assetbundle", 1, "sofa_fabric_02", "");
            load.InitLoad();
            // The loaded asset is held in the private field obj, read by reflection and polled
            // until the download fills it.
            var obj = typeof(AssetBundleLoader.AssetLoad).GetField("obj", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            Assert.True(World.UntilReal(() => (Object)obj.GetValue(load) != null));
            Assert.Equal("sofa_fabric_02", ((Object)obj.GetValue(load)).name);
            Assert.Same(SingletonBase<System.Text.StringBuilder>.Instance, SingletonBase<System.Text.StringBuilder>.Instance);
        }

        [Fact]
        public void MainThreadRunsWorkerCallsInItsUpdate()
        {
            World.Start();
            var main = Thread.CurrentThread;
            Thread ranOn = null, asyncOn = null;
            int answer = 0;
            bool callback = false, done = false;
            var worker = new Thread(() =>
            {
                // Each call is queued from the worker thread and runs on the main thread during
                // its update; RetInvok hands back the value computed there.
                MainThread.Invok(() => ranOn = Thread.CurrentThread);
                answer = MainThread.RetInvok(() => 6 * 7);
                MainThread.asyncInvok(() => asyncOn = Thread.CurrentThread, () => callback = true);
                Thread.Sleep(200);
                done = true;
            });
            worker.Start();
            Assert.True(World.UntilReal(() => done && callback));
            Assert.Same(main, ranOn);
            Assert.Same(main, asyncOn);
            Assert.Equal(42, answer);
            bool inline = false;
            // Called on the main thread, Invok runs the action inline before returning.
            MainThread.Invok(() => inline = true);
            Assert.True(inline);

            bool back = false;
            // The exception raised inside Invok is logged and the worker still carries on; marking
            // the thread as background keeps it from holding the process open.
            var failing = new Thread(() => { MainThread.Invok(() => throw new System.InvalidOperationException("boom")); back = true; });
            failing.IsBackground = true;
            failing.Start();
            Assert.True(World.UntilReal(() => back));
            Assert.True(World.Logged("boom"));

            bool after = false;
            // One queued action that throws does not stop the next queued action from running in
            // the same frame.
            MainThread.asyncInvok(() => throw new System.InvalidOperationException("first"));
            MainThread.asyncInvok(() => after = true);
            World.Frames(1);
            Assert.True(after);
        }
    }
}
