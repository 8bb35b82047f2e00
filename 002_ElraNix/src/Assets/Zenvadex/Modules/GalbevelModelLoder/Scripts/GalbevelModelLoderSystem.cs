/*
 * Creates a hidden, persistent object after the first scene loads and uses it to host coroutines
 * for dragging products out of the catalogue panel. A pointer-down on a product view starts
 * DragProduct. DragProduct waits until the pointer leaves the left panel with the left button
 * still down, then parses the product's size text and creates an agent that starts its first drag.
 * On each house scene load, every saved object gets a placement target if it lacks one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Assets.Plugins.GalbevelObjectPlacement.Scripts.Targets;
using ElraNix;
using ElraNix.DataNotConfuser;
namespace Assets.Zenvadex.Modules.GalbevelModelLoder.Scripts
{
    public class GalbevelModelLoderSystem : MonoBehaviour
    {
        private static GalbevelModelLoderSystem instance = null;

        /// <summary>
        /// AfterSceneLoad runs Init after the first scene loads; the null check stops the setup
        /// from running twice.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        static void Init()
        {
            if (instance == null)
            {
                instance = new GameObject("GalbevelModelLoderSystem").AddComponent<GalbevelModelLoderSystem>();
                DontDestroyOnLoad(instance.gameObject);
                // HideAndDontSave keeps the object out of the hierarchy and out of scene saving.
                instance.gameObject.hideFlags = HideFlags.HideAndDontSave;

                BriefProductInfoView2.OnAnyPointerDownEvent += BriefProductInfoView2_OnAnyPointerDownEvent;
                BriefProductInfoView2.OnAnyPointerUpEvent += BriefProductInfoView2_OnAnyPointerUpEvent;
                BriefProductInfoView2.OnAnyPointerEnterEvent += BriefProductInfoView2_OnAnyPointerEnterEvent;
                BriefProductInfoView2.OnAnyPointerExitEvent += BriefProductInfoView2_OnAnyPointerExitEvent;

                // If HouseDesignManager.instance is not yet set at this point, scene-load events
                // are not subscribed.
                if (HouseDesignManager.instance != null)
                {
                    HouseDesignManager.instance.OnLoadSceneEvent += Instance_OnLoadSceneEvent;
                }
            }
        }


        private static void Instance_OnLoadSceneEvent(object sender, EventArgs e)
        {
            foreach (var item in HouseDesignManager.instance.data_obj_list_dict)
            {
                foreach (var item2 in item.Value)
                {
                    if (item2.GetComponent<Target_UnityBoxCollider>() == null)
                    {
                        item2.AddComponent<Target_UnityBoxCollider>();
                    }
                }
            }
        }

        private static void BriefProductInfoView2_OnAnyPointerExitEvent(object sender, EventArgs e)
        {
            isOnUI--;
        }

        private static void BriefProductInfoView2_OnAnyPointerEnterEvent(object sender, EventArgs e)
        {
            isOnUI++;
        }


        private static BriefProductInfoView2 selectedView;
        private static GameObject dropOBJ;

        private static int isOnUI = 0;//大于0表示在UI面板之上

        private static Coroutine dragCoroutine;

        private static GalbevelModelLoderAgent lastAgent = null;


        private static Coroutine coroutineDragProduct;

        private static System.Collections.IEnumerator DragProduct(BriefProductInfoView2 selectedView)
        {
            Debuger.Log("按下了鼠标  等待拖动出UI");

            while (true)
            {
                yield return new WaitForSeconds(0.03f);

                // Polled every 0.03 s: leaving the panel with the button down goes on to create
                // the agent, while releasing the button inside the panel cancels. The left panel's
                // instance must be set.
                if (!GalbevelUI2_MainPart_LeftPanel.instance.pointerEnter)//离开面板
                {
                    Debuger.Log("鼠标离开了UI   开始创建控件");
                    break;
                }

                if(!Input.GetMouseButton(0))
                {
                    Debuger.Log("鼠标左键抬起，终止创建物体");
                    yield break;
                }
            }

            var _data = selectedView.m_ProductBaseData;

            var sizeStr = _data.specifications;
            Debuger.Log("sizeStr =" + sizeStr);
            try
            {
                // The size text is taken from the first full-width colon onward, with "cm" and
                // both kinds of colon removed, then split on '*'. Without a full-width colon,
                // IndexOf gives -1, Substring throws, and the catch block applies the defaults.
                // With fewer than three parts, the 0.5 defaults stay.
                var sizeS = sizeStr.Substring(sizeStr.IndexOf('：')).Replace("cm", string.Empty).Replace("：", string.Empty).Replace(":", string.Empty);
                Debuger.Log("sizeS =" + sizeS);
                string[] sizes = sizeS.Split('*');
                Debuger.Log("______sizes =" + sizes.Length);
                float szx = 0.5f;
                float szz = 0.5f;
                float szy = 0.5f;
                if (sizes.Length >= 3)
                {
                    // The first three parts are read as X, Z and Y in centimetres. For example,
                    // "120*60*75" gives 1.2 x 0.75 x 0.6.
                    szx = float.Parse(sizes[0].Replace("*", string.Empty)) / 100;
                    szz = float.Parse(sizes[1].Replace("*", string.Empty)) / 100;
                    szy = float.Parse(sizes[2].Replace("*", string.Empty)) / 100;
                }
                var agent = GalbevelModelLoderAgent.CreateOne(new Vector3(szx, szy, szz), _data);
                agent.StartFirstDrag();
                lastAgent = agent;

                coroutineDragProduct = null;
            }
            catch (Exception e)
            {
                float szx = 0.5f;
                float szz = 0.5f;
                float szy = 0.5f;

                var agent = GalbevelModelLoderAgent.CreateOne(new Vector3(szx, szy, szz), _data);
                agent.StartFirstDrag();
                lastAgent = agent;

                coroutineDragProduct = null;
                Debuger.LogError(e.ToString());

            }
        }

        private static void BriefProductInfoView2_OnAnyPointerDownEvent(object sender, System.EventArgs e)
        {
            // lastAgent is cleared on every press and set again only when DragProduct creates an
            // agent.
            selectedView = BriefProductInfoView2.mousePressedView;
            print("按下了鼠标");

            coroutineDragProduct= GalbevelModelLoderSystem.instance.StartCoroutine(DragProduct(selectedView));

            lastAgent = null;
        }

        private static void BriefProductInfoView2_OnAnyPointerUpEvent(object sender, System.EventArgs e)
        {
        }

    }
}
