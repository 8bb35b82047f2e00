/*
 * Stands in for a product while its model downloads and during the product's first drag into the
 * room. CreateOne spawns the prefab, and Init sizes an outer and an inner cube, adds a box
 * collider and a placement target, and starts the download coroutine, which raises the inner cube
 * with the progress. StartFirstDrag runs a second coroutine that moves the agent onto the surface
 * under the mouse while the left button is held, and sets firstDragStopped when the button is
 * released. Once loaded, the model is parented to the agent and follows its rotation until that
 * flag is set. The model is then detached and registered with the house design manager, and the
 * agent is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Assets.Plugins.GalbevelObjectPlacement.Scripts.Targets;
using ElraNix;
using ElraNix.DataNotConfuser;
namespace Assets.Zenvadex.Modules.GalbevelModelLoder.Scripts
{
    public class GalbevelModelLoderAgent : MonoBehaviour
    {
        /// <summary>
        /// cube_out shows the product's full size; cube_in fills up inside it as a progress bar.
        /// </summary>
        public GameObject cube_in;
        public GameObject cube_out;

        ProductBaseData productData;

        private Target_UnityBoxCollider myTarget_UnityBoxCollider;

        Coroutine coroutineStartDownLoading;
        Coroutine coroutineStartDraging;


        public static GalbevelModelLoderAgent CreateOne(Vector3 size, ProductBaseData productData)
        {
            // The prefab must sit in a Resources folder under this name.
            var prefab = Resources.Load<GalbevelModelLoderAgent>("GalbevelModelLoderAgent");
            var agent = Instantiate<GalbevelModelLoderAgent>(prefab);
            agent.transform.rotation = Quaternion.Euler(0, 0, 0);
            agent.Init(size, productData);
            return agent;
        }

        public void Init(Vector3 size, ProductBaseData productData)
        {
            var in_size = size;
            // The inner cube starts flat at the base. The outer cube is raised by half its height
            // so its bottom rests on the agent's origin: a size of (1, 2, 1) puts cube_out at y 1.
            in_size.y = 0;
            cube_in.transform.localScale = in_size;
            cube_out.transform.localScale = size;

            cube_out.transform.localPosition = new Vector3(0, size.y / 2, 0);
            cube_in.transform.localPosition = new Vector3(0, 0, 0);

       

            this.productData = productData;

            Camera mainCamera = Camera.main;
            // Pointer events on 3D colliders need a PhysicsRaycaster on the camera; one is added
            // only if it is missing.
            if (mainCamera.GetComponent<PhysicsRaycaster>() == null)
            {
                mainCamera.gameObject.AddComponent<PhysicsRaycaster>();
            }

            // The collider matches the outer cube, with its base at the origin.
            BoxCollider collider = gameObject.AddComponent<BoxCollider>();
            collider.size = size;
            collider.center = new Vector3(0, size.y / 2, 0);

            myTarget_UnityBoxCollider = gameObject.AddComponent<Target_UnityBoxCollider>();

            StartCoroutine(StartDownLoading());

        }

        /// <summary>
        /// 更新显示的下载进度
        /// </summary>
        private void UpdateProgress(float progress)
        {
            var out_size = cube_out.transform.localScale;
            var in_size = cube_in.transform.localScale;
            // The inner height is the outer height times progress, and the cube is re-centred so
            // it grows upward from the base: progress 0.5 on a height of 2 gives a height of 1 at
            // y 0.5.
            in_size.y = out_size.y * progress;
            cube_in.transform.localScale = in_size;

            cube_in.transform.localPosition = new Vector3(0, in_size.y / 2, 0);
        }

        /// <summary>
        /// 开始下载模型
        /// </summary>
        public IEnumerator StartDownLoading()
        {
            var model_name = productData.model_name;
            // The state is polled every 0.03 s. Polling goes on while the model is loading, not
            // started, or cached but not loaded, and it stops on any other state.
            ModelManager.instance.addSingleProductModel(productData.model_name);
            var state = ModelManager.instance.getDownloadState(model_name);

            do
            {
                yield return new WaitForSeconds(0.03F);
                state = ModelManager.instance.getDownloadState(model_name);

                var progress = ModelManager.instance.getDownloadProgress(productData.model_name);
                UpdateProgress(progress);
            }
            while (state == LoadingState.Loading || state == LoadingState.NotStart || state == LoadingState.NotLoadButCached);


            //直到正常下载完毕
            if (state == LoadingState.Loaded)
            {
                //下载完成
                print("下载完毕");
                // The model is placed 0.001 above the agent's base and takes the agent's rotation.
                // It gets its own placement target and product data, and the colliders on the
                // children visited by ForEachOnlyChildren are destroyed.
                GameObject model = ModelManager.instance.getModelInstance(productData.model_name);
                model.transform.SetParent(transform);
                model.transform.localPosition = Vector3.up * 0.001f;
                model.transform.rotation = this.transform.rotation;
                model.AddComponent<Target_UnityBoxCollider>();
                ProductBaseDataBehaviour productInstance = model.AddComponent<ProductBaseDataBehaviour>();
                productInstance.setData(productData);

                model.transform.ForEachOnlyChildren(item =>
                {
                    Collider collider = item.GetComponent<Collider>();
                    Destroy(collider);
                });

                //下载之后要做的事
                cube_out.SetActive(false);
                cube_in.SetActive(false);

                //要持续设置其旋转，直到第一次拖动结束

                do
                {
                    // The rotation is re-applied every 0.1 s while the first drag runs, so the
                    // model follows the agent's surface alignment; until firstDragStopped is set,
                    // the model stays parented to the agent.
                    yield return new WaitForSeconds(0.1f);
                    model.transform.rotation = this.transform.rotation;
                }
                while (!firstDragStopped);

                // The model is detached before the agent is destroyed, so it stays in the scene.
                // Destroy takes effect later in the frame, so the registration call below still
                // runs.
                model.transform.SetParent(null);
                model.transform.rotation = this.transform.rotation;

                Destroy(this.gameObject);

                HouseDesignManager.instance.saveGameObject2Dict(productData, model);
            }

            // On a download error the agent and its cubes remain in the scene.
            if (state == LoadingState.LoadWithError)
            {
                print("下载失败");
                //下载失败
            }
        }

        /// <summary>
        /// Set by StartDraging when the mouse button is released, and read by the download
        /// coroutine to end its rotation loop.
        /// </summary>
        bool firstDragStopped=false;

        public IEnumerator StartDraging()
        {
            print("开始第一次拖动 ");
            // The loop runs only while the left button is held. If the button is already up when
            // the coroutine starts, firstDragStopped is set at once.
            while (Input.GetMouseButton(0))
            {
                yield return new WaitForSeconds(0.03f);

                Camera mainCamera = Camera.main;

                Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);

                RaycastHit[] hits = Physics.RaycastAll(ray, 1000f);
                if (hits.Length < 0)
                {
                    yield break;
                }
                RaycastHit? targetHit = null;

                // Hits on UI elements (anything with a RectTransform) and on the agent or any
                // object up to three levels below it are skipped, so the agent never lands on
                // itself; among the remaining hits, the one closest to the camera wins.
                foreach (var hit in hits)
                {
                    if (hit.collider.GetComponent<RectTransform>() != null)
                    {
                        continue;
                    }

                    if (hit.collider.transform == this.transform)
                    {
                        continue;
                    }
                    if (hit.collider.transform.parent != null && hit.collider.transform.parent == this.transform)
                    {
                        continue;
                    }
                    if (hit.collider.transform.parent != null && hit.collider.transform.parent.parent != null && hit.collider.transform.parent.parent == this.transform)
                    {
                        continue;
                    }
                    if (hit.collider.transform.parent != null && hit.collider.transform.parent.parent != null
                        && hit.collider.transform.parent.parent.parent != null && hit.collider.transform.parent.parent.parent == this.transform)
                    {
                        continue;
                    }

                    if (targetHit == null)
                    {
                        targetHit = hit;
                    }

                    if (Vector3.Distance(hit.point,mainCamera.transform.position)< Vector3.Distance(targetHit.Value.point, mainCamera.transform.position))
                    {
                        targetHit = hit;
                    }
                }

                // When nothing valid is hit, this step is skipped; the drag goes on until the button is let go.
                if (targetHit == null)
                {
                    continue;
                }

                // The agent sits 0.0001 off the surface along its normal. Its up axis is turned to
                // the normal only when they differ by more than 1 degree, so moving from floor to
                // wall rotates it 90 degrees. FromToRotation sets the whole rotation and drops any
                // earlier turn about the up axis.
                transform.position = targetHit.Value.point + (targetHit.Value.normal) * 0.0001f;
                var normal = targetHit.Value.normal;

                if (Vector3.Angle(transform.TransformDirection(Vector3.up), normal) > 1)
                {
                    var qup = Quaternion.FromToRotation(Vector3.up, normal);
                    transform.rotation = qup;
                }
            }
            Debuger.Log("停止第一次拖动 ");
            firstDragStopped = true;
        }

        public void StartFirstDrag()
        {
            // The system calls this right after CreateOne, while the mouse button is still down.
            coroutineStartDraging = StartCoroutine(StartDraging());
        }

    }
}
