// Stand-in for Wacki's ViveUILaserPointer: the laser of a Vive controller; its length is what GetDistance reports.
using UnityEngine;

namespace Wacki
{
    public class ViveUILaserPointer : MonoBehaviour
    {
        /// <summary>How far the laser reaches; no UI is drawn in VR here for it to stop at.</summary>
        public float laserLength = 100f;

        /// <summary>The length of the laser from the controller, in world units.</summary>
        public float GetDistance() { return laserLength; }
    }
}
