/*
 * Declares an empty internal class with no fields or methods.
 */
using UnityEngine;

namespace Assets.Plugins.GalbevelLineTools
{
    class Segment3D
    {
    }
}
