/*
 * Casts a ray against this one collider only. It returns the surface normal at the hit, or null
 * when the ray misses within maxDistance, which defaults to 1000.
 */
using System.Security.Cryptography;
using UnityEngine;

namespace UnityEngine
{
    public static class ColliderEX
    {
        public static Vector3? GetNormalOnRay(this Collider collider, Ray sight, float maxDistance = 1000)
        {
            var hit = new RaycastHit();
            if (!collider.Raycast(sight, out hit, maxDistance))
            {
                return null;
            }
            else
            {
                return hit.normal;
            }

        }

    }
}
