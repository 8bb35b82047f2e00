// Stand-in for LSToolKit's LS360VRCamera: 360° panorama capture; no renderer, so the panorama is a blank PNG of the asked width (height half of it).
using System.Collections;
using System.IO;
using UnityEngine;

namespace LSToolKit
{
    public class LS360VRCamera : MonoBehaviour
    {
        static LS360VRCamera current;

        /// <summary>The camera the panorama would be rendered with.</summary>
        public Camera targetCamera;
        /// <summary>Width in pixels of a captured panorama; its height is half of it (equirectangular).</summary>
        public int stillResolutionWidth = 2048;

        /// <summary>True from My_CaptureScreens360 until the file is written.</summary>
        public bool Capturing { get; private set; }

        /// <summary>The live capturer: the one that woke first, else one found in the scene, else a new "LS360VRCamera" object.</summary>
        public static LS360VRCamera Instance()
        {
            if (current == null) current = FindObjectOfType<LS360VRCamera>();
            if (current == null) current = new GameObject("LS360VRCamera").AddComponent<LS360VRCamera>();
            return current;
        }

        void Awake() { if (current == null) current = this; }
        void OnDestroy() { if (current == this) current = null; }

        /// <summary>Captures the panorama seen from position and saves it as a PNG at path at the end of the frame.</summary>
        public void My_CaptureScreens360(Vector3 position, string path)
        {
            if (Capturing) { Debug.LogWarning("LS360VRCamera: a capture is already running"); return; }
            if (stillResolutionWidth < 2) { Debug.LogError("LS360VRCamera: stillResolutionWidth must be at least 2"); return; }
            Capturing = true;
            if (isActiveAndEnabled) StartCoroutine(Capture(path));
            else Write(path);
        }

        IEnumerator Capture(string path)
        {
            yield return new WaitForEndOfFrame();
            Write(path);
        }

        void Write(string path)
        {
            try
            {
                var panorama = new Texture2D(stillResolutionWidth, stillResolutionWidth / 2, TextureFormat.RGB24, false);
                string dir = Path.GetDirectoryName(Path.GetFullPath(path));
                Directory.CreateDirectory(dir);
                File.WriteAllBytes(path, panorama.EncodeToPNG());
            }
            finally { Capturing = false; }
        }
    }
}
