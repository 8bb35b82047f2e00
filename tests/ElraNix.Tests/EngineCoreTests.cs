using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace ElraNix.Tests
{
    public class LifecycleProbe : MonoBehaviour
    {
        public static readonly List<string> Calls = new List<string>();
        public string label = "";
        public LifecycleProbe other;
        public List<int> numbers = new List<int>();
        public int notSerialized = 5;
        [System.NonSerialized] public int skipped = 7;
        void Awake() { Calls.Add(label + "Awake"); }
        void OnEnable() { Calls.Add(label + "OnEnable"); }
        void Start() { Calls.Add(label + "Start"); }
        void Update() { if (!Calls.Contains(label + "Update")) Calls.Add(label + "Update"); }
        void OnDisable() { Calls.Add(label + "OnDisable"); }
        void OnDestroy() { Calls.Add(label + "OnDestroy"); }

        public IEnumerator Steps(List<string> log)
        {
            log.Add("start " + Time.frameCount);
            yield return null;
            log.Add("next frame " + Time.frameCount);
            yield return new WaitForSeconds(0.1f);
            log.Add("after 0.1s " + Time.time.ToString("0.00"));
            yield return Inner(log);
            yield return new WaitUntil(() => Time.time > 0.5f);
            log.Add("until " + Time.time.ToString("0.00"));
        }

        IEnumerator Inner(List<string> log)
        {
            yield return new WaitForEndOfFrame();
            log.Add("inner done");
        }
    }

    public class EngineCoreTests
    {
        [Fact]
        public void DestroyedObjectEqualsNullOnlyAfterTheFrameEnds()
        {
            World.Start();
            var go = new GameObject("box");
            var probe = go.AddComponent<LifecycleProbe>();
            Object.Destroy(go);
            Assert.True(go != null);
            World.Frames(1);
            Assert.True(go == null);
            Assert.True(probe == null);
            Assert.False(go);
            Assert.Null(GameObject.Find("box"));
        }

        [Fact]
        public void InstantiateCopiesSerializedFieldsAndRemapsReferencesInsideTheCopy()
        {
            World.Start();
            var root = new GameObject("root");
            var child = new GameObject("child");
            child.transform.SetParent(root.transform);
            child.transform.localPosition = new Vector3(1, 2, 3);
            var outside = new GameObject("outside").AddComponent<LifecycleProbe>();
            var a = root.AddComponent<LifecycleProbe>();
            var b = child.AddComponent<LifecycleProbe>();
            a.other = b; b.other = outside;
            a.numbers.Add(4);
            a.skipped = 99;

            var copy = Object.Instantiate(root);
            var ca = copy.GetComponent<LifecycleProbe>();
            var cb = copy.transform.Find("child").GetComponent<LifecycleProbe>();
            Assert.Equal("root(Clone)", copy.name);
            Assert.Same(cb, ca.other);
            Assert.Same(outside, cb.other);
            Assert.Equal(new List<int> { 4 }, ca.numbers);
            Assert.NotSame(a.numbers, ca.numbers);
            Assert.Equal(7, ca.skipped);
            Assert.Equal(new Vector3(1, 2, 3), cb.transform.localPosition);
        }

        [Fact]
        public void MessagesRunInUnitysOrder()
        {
            World.Start();
            LifecycleProbe.Calls.Clear();
            var go = new GameObject("p");
            go.SetActive(false);
            go.AddComponent<LifecycleProbe>();
            Assert.Empty(LifecycleProbe.Calls);
            go.SetActive(true);
            World.Frames(1);
            go.SetActive(false);
            go.SetActive(true);
            Object.Destroy(go);
            World.Frames(1);
            Assert.Equal(new[] { "Awake", "OnEnable", "Start", "Update", "OnDisable", "OnEnable", "OnDisable", "OnDestroy" }, LifecycleProbe.Calls);
        }

        [Fact]
        public void CoroutinesResumeOnFramesGameTimeNestedRoutinesAndConditions()
        {
            World.Start();
            var probe = new GameObject("c").AddComponent<LifecycleProbe>();
            var log = new List<string>();
            var routine = probe.StartCoroutine(probe.Steps(log));
            Assert.Equal(new[] { "start 0" }, log);
            World.Frames(1);
            Assert.Equal("next frame 1", log[1]);
            World.Until(() => log.Count == 5);
            Assert.Equal("after 0.1s 0.12", log[2]);
            Assert.Equal("inner done", log[3]);
            Assert.Equal("until 0.52", log[4]);

            var stopped = new List<string>();
            probe.StartCoroutine(probe.Steps(stopped));
            probe.gameObject.SetActive(false);
            World.Frames(5);
            Assert.Single(stopped);
        }
    }
}
