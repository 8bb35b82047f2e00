/*
 * Holds an empty static Init entry point that does nothing when called.
 */
using UnityEngine;

namespace Assets.Zenvadex.Modules.GalbevelMinMap.Demo
{
    public class Demo
    {

        public static void Init()
        {

        }

    }
}
