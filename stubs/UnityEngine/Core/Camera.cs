// Stand-in for Unity's Camera as a pinhole camera over the headless screen; Render draws nothing.
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float depth;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = Color.black;
        public Rect rect = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture;

        /// <summary>The first enabled camera tagged MainCamera on an active object.</summary>
        public static Camera main
        {
            get
            {
                return GameObject.AllObjects.Where(g => g.activeInHierarchy && g.CompareTag("MainCamera"))
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }
        /// <summary>
        /// The same as main here, whereas Unity's current is the camera that is rendering at that
        /// moment.
        /// </summary>
        public static Camera current { get { return main; } }
        public static Camera[] allCameras { get { return FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray(); } }
        public static int allCamerasCount { get { return allCameras.Length; } }

        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : (int)(Screen.width * rect.width); } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : (int)(Screen.height * rect.height); } }
        public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight); } }
        /// <summary>
        /// The setter ignores its value, so aspect always follows the pixel size; in Unity, setting
        /// it fixes a custom aspect until ResetAspect.
        /// </summary>
        public float aspect { get { return pixelHeight == 0 ? 1 : (float)pixelWidth / pixelHeight; } set { } }

        float TanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        /// <summary>Screen pixels to the camera-space point at distance z.</summary>
        Vector3 ScreenToCamera(Vector3 p, float z)
        {
            float nx = (p.x - pixelRect.x) / pixelWidth * 2 - 1, ny = (p.y - pixelRect.y) / pixelHeight * 2 - 1;
            if (orthographic) return new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, z);
            return new Vector3(nx * TanHalf * aspect * z, ny * TanHalf * z, z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var t = transform;
            var near = ScreenToCamera(position, nearClipPlane);
            var far = ScreenToCamera(position, farClipPlane);
            var o = t.position + t.rotation * near;
            return new Ray(o, t.rotation * (far - near));
        }
        public Ray ViewportPointToRay(Vector3 position) { return ScreenPointToRay(ViewportToScreenPoint(position)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { var t = transform; return t.position + t.rotation * ScreenToCamera(position, position.z); }
        public Vector3 ViewportToWorldPoint(Vector3 position) { return ScreenToWorldPoint(ViewportToScreenPoint(position)); }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var t = transform;
            var local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float nx, ny;
            if (orthographic) { nx = local.x / (orthographicSize * aspect); ny = local.y / orthographicSize; }
            else
            {
                float z = Mathf.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
                nx = local.x / (z * TanHalf * aspect); ny = local.y / (z * TanHalf);
            }
            return new Vector3(pixelRect.x + (nx + 1) / 2 * pixelWidth, pixelRect.y + (ny + 1) / 2 * pixelHeight, local.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 position) { return ScreenToViewportPoint(WorldToScreenPoint(position)); }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3((p.x - pixelRect.x) / pixelWidth, (p.y - pixelRect.y) / pixelHeight, p.z); }
        public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(pixelRect.x + p.x * pixelWidth, pixelRect.y + p.y * pixelHeight, p.z); }

        public void Render() { }
        /// <summary>
        /// Does nothing, since aspect can never be overridden in this stub.
        /// </summary>
        public void ResetAspect() { }
    }
}
