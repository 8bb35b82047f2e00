/*
 * Holds what a loaded house scene exposes to the design manager: the house object, the preset
 * furniture pieces, and the bird-view walls and tops. Awake publishes the instance statically so
 * the manager can reach it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ElraNix.Pack
{
    public class PreSceneManager : MonoBehaviour
    {

        public static PreSceneManager instance;

        public GameObject House;
        /// <summary>
        /// 版本号 不许修改
        /// </summary>
        public readonly int version = 1;
        public List<GameObject> productList;
        public List<GameObject> birdViewWalls;
        public List<GameObject> birdViewTops;

        public void Awake()
        {
            PreSceneManager.instance = this;
            Debuger.Log("PreSceneManager Awake()");
        }

        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
