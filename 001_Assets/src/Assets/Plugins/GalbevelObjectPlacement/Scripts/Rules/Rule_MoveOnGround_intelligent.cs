/*
 * Extends ground placement of a box-collider target with dragging along surfaces under the mouse
 * and snapping onto edges of neighbouring objects. Pressing the left pointer starts a coroutine
 * that raycasts from the cursor every 0.03 seconds, drops the object onto the nearest surface hit,
 * can turn its up to the surface normal, and runs UpdateCheck. UpdateCheck chains FindGround,
 * FindNotifaces, FindAllLines, Check and ShowLines, each step reading the fields the previous one
 * filled. On pointer up CheckedDo moves the object by the chosen edge offsets and runs the check
 * again. Each update also disables the default ground rule on the same target and hides the guide
 * lines when snapping is inactive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Plugins.GalbevelObjectPlacement.Scripts.Targets;
using RuntimeGizmos;
using Assets.Plugins.GalbevelObjectPlacement.Scripts.Interface;
using UnityEngine;
using Assets.Plugins.GalbevelLineTools;
using Vectrosity;


namespace Assets.Plugins.GalbevelObjectPlacement.Scripts.Rules
{
    /// <summary>
    /// 智能放置, 因为面对复杂的环境, 会主动吸附到对方相近的边线上,高亮对方相近的面....等等智能功能
    /// </summary>
    public class Rule_MoveOnGround_intelligent : Rule_MoveOnGround_default
    {
        #region 线条相关的


        /// <summary>
        /// One Vectrosity line holds every dashed guide; it is created lazily in ShowLines and
        /// destroyed when the target is destroyed.
        /// </summary>
        VectorLine line;

        /// <summary>
        /// 要放下的地面的碰撞体
        /// </summary>
        Collider colliderGround;

        /// <summary>
        /// 临近的目标
        /// </summary>
        Target_UnityBoxCollider[] notifaces;
        /// <summary>
        /// 所有的附近的对方物体的线
        /// </summary>
        StraightLine3D[] lines_other;
        /// <summary>
        /// 所有的自己的线
        /// </summary>
        StraightLine3D[] lines_me;
        /// <summary>
        /// 所有的平行线
        /// </summary>
        KeyValuePair<StraightLine3D, StraightLine3D>[] list_pingxinxian_all;
        /// <summary>
        /// 符合距离要求的平行线
        /// </summary>
        KeyValuePair<StraightLine3D, StraightLine3D>[] list_pingxinxian_smalldistances;
        /// <summary>
        /// 字典,标识某个方向的最佳方向,允许移动的xyz仅为该方向
        /// </summary>
        KeyValuePair<StraightLine3D, StraightLine3D>[] list_pingxinxian_wantuse;

        bool isPointerDowning;


        /// <summary>
        /// 显示能附近的最近的线条
        /// </summary>
        public void ShowLines()
        {
            // Created on first use only, then reused for all later calls.
            if (line == null)
            {
                line = VectorLine.Create3DLine("autoalignment line");
            }

            // Hidden and emptied on every call, so when no pairs exist the early return below
            // leaves no old guides on screen.
            if (line != null)
            {
                line.active = false;
                line.SetColor(Color.green);
                line.lineType = LineType.Discrete;
                line.points3.Clear();
            }

            if (list_pingxinxian_wantuse == null || list_pingxinxian_wantuse.Length <= 0) return;
            foreach (var item in list_pingxinxian_wantuse)
            {
                {
                    // Each guide runs from two Direction vectors before PointOne to two after it,
                    // so step is four times Direction.
                    Vector3 p = item.Key.PointOne - 2 * item.Key.Direction;
                    Vector3 p2 = item.Key.PointOne + 2 * item.Key.Direction;
                    Vector3 step = (p2 - p);
                    // A discrete line draws each consecutive pair of points as its own segment, so
                    // pairing i with i + 0.02 inside a 0.04 stride gives dashes as long as the
                    // gaps, about 25 per guide.
                    for (float i = 0; i < 1; i += 0.04f)
                    {


                        line.points3.Add(p + step * (i));
                        line.points3.Add(p + step * (i + 0.02f));
                    }

                    if (line.points3.Count % 2 != 0)
                    {
                        line.points3.Add(p2);
                    }
                }

                {
                    // Same dashed guide for this object's own edge of the pair.
                    Vector3 p = item.Value.PointOne - 2 * item.Value.Direction;
                    Vector3 p2 = item.Value.PointOne + 2 * item.Value.Direction;
                    Vector3 step = (p2 - p);
                    for (float i = 0; i < 1; i += 0.04f)
                    {


                        line.points3.Add(p + step * (i));
                        line.points3.Add(p + step * (i + 0.02f));
                    }

                    if (line.points3.Count % 2 != 0)
                    {
                        line.points3.Add(p2);
                    }
                }
            }

            if (list_pingxinxian_wantuse.Length > 0)
            {
                line.active = true;
                line.Draw();
            }
            else { line.active = false; }
        }

        /// <summary>
        /// 隐藏所有的线条
        /// </summary>
        public void HideLines()
        {
            if (line != null)
            {
                line.active = false;
            }
        }

        /// <summary>
        /// The target's local up axis in world space; FindNotifaces compares it between objects.
        /// </summary>
        Vector3 upDirection
        {
            get {
                return this.target.transform.TransformDirection(Vector3.up);
            }
        }

        /// <summary>
        /// 自动计算出要放置的GameObject是否有地面
        /// </summary>
        public void FindGround()
        {
            Camera camera = Camera.main;

            // The ray starts half a unit above the pivot along local up and points down local up
            // with length 1, so it reaches half a unit below the pivot.
            Ray ray = new Ray(this.target.transform.TransformPoint(Vector3.up * 0.5f), -target.transform.up);


            RaycastHit[] raycasthits = Physics.RaycastAll(ray, 1);
            if (raycasthits.Length < 0) return;

            RaycastHit? raycasthit = null;

            // Keeps the last hit in the array that is not the target itself.
            foreach (var item in raycasthits)
            {
                if (this.target.transform == item.transform) continue;
                raycasthit = item;
            }

            if (!raycasthit.HasValue)
            {
                this.colliderGround = null;
                return;
            }
            // Only a surface within 0.1 of the pivot counts as ground; an object resting on a
            // floor has its pivot at about the hit point, while one lifted 0.3 above it gets null.
            if (0.1f > Vector3.Distance(this.target.transform.position, raycasthit.Value.point))
            {
                colliderGround = raycasthit.Value.collider;
            }
            else
            {
                colliderGround = null;
            }
        }

        /// <summary>
        /// 计算出接近的物体
        /// </summary>
        public void FindNotifaces()
        {
            if (colliderGround == null)
            {
                notifaces = null;
                return;
            }
            // The search box is the target's own box collider in world space, centred on its
            // transformed centre and turned with the target, with each half extent grown by 1
            // unit, so neighbours up to about one unit away are found.
            Collider[] colliders = Physics.OverlapBox(this.target.transform.TransformPoint(target.m_boxCollider.center), Vector3.Scale(target.m_boxCollider.size / 2, target.transform.lossyScale) + new Vector3(1, 1, 1), target.transform.rotation);
            var returnValue = new List<Target_UnityBoxCollider>();
            foreach (var item in colliders)
            {
                Target_UnityBoxCollider target_UnityBoxCollider = item.GetComponent<Target_UnityBoxCollider>();
                if (target_UnityBoxCollider != null)
                {

                    if (target_UnityBoxCollider.transform == this.target.transform) continue;
                    // Reads the neighbour's own instance of this rule from its Rules; the
                    // neighbour's ground is computed only when it has none cached.
                    var otherTarget = (Rule_MoveOnGround_intelligent)target_UnityBoxCollider.Rules[typeof(Rule_MoveOnGround_intelligent)];
                    if (otherTarget.colliderGround == null)
                    {
                        otherTarget.FindGround();
                    }
                    //看看对方的物体的放置地面是否也一致,表示同样是放在平面,方向也一致的
                    if (otherTarget.colliderGround != this.colliderGround) continue;
                    // Neighbours whose up differs by 1 degree or more from this object's up are
                    // skipped.
                    if (Vector3.Angle(otherTarget.upDirection, upDirection) >= 1.0f) continue;


                    returnValue.Add(target_UnityBoxCollider);

                }
            }
            notifaces = returnValue.ToArray();
            foreach (var item in notifaces)
            {
                // Debug output listing each neighbour kept.
                MonoBehaviour.print("接近物体:" + item.name);
            }
        }

        public void FindAllLines()
        {
            // Runs only after FindNotifaces; with no ground there are no neighbours, and the edge
            // arrays from the last run stay as they were.
            if (notifaces == null) return;

            var lines_notife = new List<StraightLine3D>();
            var lines_me = new List<StraightLine3D>();

            foreach (var item in notifaces)
            {
                // Vertices 4 to 7 are joined in a closed loop 4-5-6-7-4, each edge stored as a
                // start point and the vector to the next vertex; which face this is depends on the
                // vertex order BoxColliderEX returns.
                Vector3[] vertices = BoxColliderEX.GetBoxColliderVertexPositions(item.m_boxCollider);

                lines_notife.Add(new StraightLine3D(vertices[4], vertices[5] - vertices[4]));
                lines_notife.Add(new StraightLine3D(vertices[5], vertices[6] - vertices[5]));
                lines_notife.Add(new StraightLine3D(vertices[6], vertices[7] - vertices[6]));
                lines_notife.Add(new StraightLine3D(vertices[7], vertices[4] - vertices[7]));


            }
            {

                // The same four edges for this object, so both sides compare edges of the matching
                // face.
                Vector3[] vertices = BoxColliderEX.GetBoxColliderVertexPositions(target.m_boxCollider);

                lines_me.Add(new StraightLine3D(vertices[4], vertices[5] - vertices[4]));
                lines_me.Add(new StraightLine3D(vertices[5], vertices[6] - vertices[5]));
                lines_me.Add(new StraightLine3D(vertices[6], vertices[7] - vertices[6]));
                lines_me.Add(new StraightLine3D(vertices[7], vertices[4] - vertices[7]));

            }
            this.lines_me = lines_me.ToArray();
            this.lines_other = lines_notife.ToArray();

        }


        /// <summary>
        /// 检查附近的线条,附近的方向是否是平的.没有某些平的就是说歪了
        /// </summary>
        public void Check()
        {
            if (lines_me == null || lines_other == null) return;

            var list = new List<KeyValuePair<StraightLine3D, StraightLine3D>>();

            foreach (var item in lines_me)
            {
                foreach (var item2 in lines_other)
                {
                    // Pairs each own edge with each nearly parallel neighbour edge; Key is the
                    // neighbour edge and Value the own edge, the order CheckedDo uses.
                    if (StraightLine3D.GetDirectionAngle(item, item2) < 0.1f)
                    {
                        list.Add(new KeyValuePair<StraightLine3D, StraightLine3D>(item2, item));
                    }
                }
            }

            list_pingxinxian_all = list.ToArray();
            //可以根据距离再次的筛选出对精度要求较高的
            var list2 = new List<KeyValuePair<StraightLine3D, StraightLine3D>>();


            foreach (var item in list)
            {
                // Keeps only pairs closer than the configured autoalignment distance; with 0.1,
                // own edges at 0.03 and 0.2 from one neighbour edge leave only the 0.03 pair.
                float dis = StraightLine3D.GetDistance(item.Key, item.Value);
                if (dis < autoalignment_distance)
                {
                    list2.Add(item);
                }
            }
            list_pingxinxian_smalldistances = list2.ToArray();

            //用字典统计哪些方向是最合适的
            Dictionary<string, KeyValuePair<StraightLine3D, StraightLine3D>> bestPairs = new Dictionary<string, KeyValuePair<StraightLine3D, StraightLine3D>>();

            Dictionary<string, float> bestDistances = new Dictionary<string, float>();
            foreach (var item in list2)
            {
                // Groups by the absolute neighbour direction as a string, so edges running along
                // +x and -x share one key, and keeps for each key the pair with the smallest
                // distance.
                Vector3 abs = ExtVector3.Abs(item.Key.Direction);

                float dis = StraightLine3D.GetDistance(item.Key, item.Value);
                if (!bestPairs.ContainsKey(abs.ToString()))
                {
                    bestPairs.Add(abs.ToString(), item);
                    bestDistances.Add(abs.ToString(), dis);
                }
                else
                {
                    float dist = bestDistances[abs.ToString()];
                    if (dis < dist)
                    {
                        bestPairs[abs.ToString()] = item;
                        bestDistances[abs.ToString()] = dis;
                    }
                }
            }

            // At most one pair per direction key remains, so CheckedDo moves the object at most
            // once per edge direction.
            list_pingxinxian_wantuse = bestPairs.Values.ToArray();

        }

        /// <summary>
        /// 外部调用,将某几根线靠近
        /// </summary>
        public void CheckedDo()
        {
            if (list_pingxinxian_wantuse == null) return;

            foreach (var item in list_pingxinxian_wantuse)
            {

                // Offset that brings this object's edge onto the neighbour's edge, in world space.
                // Each pair is applied in turn, so later offsets add to earlier ones.
                Vector3 offset = StraightLine3D.GetOffset(item.Value, item.Key);

                // Debug output of both edges, their distance and the applied offset.
                MonoBehaviour.print(" 调整了线条   a=" + item.Key + "    b=" + item.Value + "      距离 =+" + StraightLine3D.GetDistance(item.Key, item.Value) + "    法线=" + offset);

                target.transform.Translate(offset, Space.World);


            }
            // Runs detection again after moving so the guides show the state after snapping.
            UpdateCheck();

        }
        public void UpdateCheck()
        {
            // The order matters: ground is needed to find neighbours, neighbours to build edges,
            // edges to form pairs, and pairs to draw guides.
            if (!autoalignment) return;
            if (!target.IsSelected) return;
            FindGround();
            FindNotifaces();
            FindAllLines();
            Check();
            ShowLines();
        }


        #endregion


        /// <summary>
        /// Hooks the target's pointer, update and destroy events; the handlers below drive
        /// dragging, snapping and cleanup.
        /// </summary>
        public Rule_MoveOnGround_intelligent(Target_UnityBoxCollider target)
            : base(target)
        {
            target.OnLeftPointerUpEvent += Target_OnLeftPointerUpEvent;
            target.OnLeftPointerDownEvent += Target_OnLeftPointerDownEvent;
            target.OnUpdateEvent += Target_OnUpdateEvent;

            target.OnDestroyEvent += Target_OnDestroyEvent;
        }


        public bool roaterToUpOnNomel
        {
            get
            {

                // Switch read from Config that lets SetUpOnNomel turn the object to the surface
                // normal.
                return Config.RoaterToUpOnNomel;
            }
        }
        /// <summary>
        /// 智能对接
        /// </summary>
        public bool autoalignment
        {
            get
            {
                return Config.Autoalignment;
            }
        }



        public float autoalignment_distance
        {
            get
            {
                // Maximum edge distance for a pair to be snapped, read from Config.
                return Config.autoalignment_distance;
            }
        }

        private void SetUpOnNomel(Vector3 normal)
        {
            if (roaterToUpOnNomel)
            {
                Vector3 up = target.transform.up;
                // Draws the normal in yellow in the Scene view for debugging.
                Debug.DrawRay(target.transform.position, normal, UnityEngine.Color.yellow);

                // Keeps the heading: the old forward is flattened onto the surface plane and used
                // with the normal as the new up.
                Vector3 newForward = Vector3.ProjectOnPlane(target.transform.forward, normal);
                target.transform.LookAt(target.transform.position + newForward, normal);

                // When the old up is nearly perpendicular to the new normal, as when moving from a
                // floor onto a wall, the rotation is instead built from world up to the normal,
                // dropping the heading.
                float angle = Vector3.Angle(normal, up);
                if (angle > 89 && angle < 91)
                {
                    target.transform.rotation = Quaternion.FromToRotation(Vector3.up, normal);
                }
            }
        }


        #region 事件

        Coroutine draging;
        private IEnumerator StartDrag()
        {
            Camera camera = Camera.main;
            // Screen-space gap between object and cursor at press time, added to every later mouse
            // position so the object keeps its place relative to the cursor; ScreenPointToRay
            // ignores the depth this also carries in z.
            Vector3 offset = camera.WorldToScreenPoint(target.transform.position) - Input.mousePosition;

            while (Enable)
            {
                // Polls every 0.03 seconds instead of each frame.
                yield return new WaitForSeconds(0.03f);
                if (!target.IsSelected) break;
                // Placement pauses while the gizmo is moving the object, so the two don't fight.
                if (gizmo.IsTransforming)
                {
                    continue; 
                }
                Ray ray = camera.ScreenPointToRay(Input.mousePosition + offset);

                RaycastHit[] raycasthits = Physics.RaycastAll(ray, 1000f);
                if (raycasthits.Length < 0) break;
                RaycastHit? raycasthit = null;

                //要空出自己,还要以摄像机最近点为主

                foreach (var item in raycasthits)
                {
                    // Hits on the object itself and on transforms visited by its ForEach are
                    // ignored so it never lands on itself; return inside the delegate only leaves
                    // it for that transform.
                    if (item.collider.transform == target.transform) continue;


                    bool isChild = false;
                    target.transform.ForEach(delegate(Transform item2)
                    {
                        if (item.collider.transform == item2)
                        {
                            isChild = true;
                            return;
                        }
                    });
                    if (isChild) continue;

                    // Of the remaining hits the one closest to the camera wins; the first one
                    // seeds the comparison.
                    if (!raycasthit.HasValue)
                    {
                        raycasthit = item;
                    }

                    if (
                    Vector3.Distance(item.point, camera.transform.position)
                    <
                    Vector3.Distance(raycasthit.Value.point, camera.transform.position)

                    )
                    {
                        raycasthit = item;
                    }
                }

                if (raycasthit.HasValue)
                {
                    // Lifts the object 0.0001 along the normal off the surface, records that
                    // collider as ground and orients it before the snap check.
                    target.transform.position = raycasthit.Value.point + (raycasthit.Value.normal * 0.0001f);
                    this.colliderGround = raycasthit.Value.collider;
                    SetUpOnNomel(raycasthit.Value.normal);

                    UpdateCheck();
                }
            }



        }
        void Target_OnLeftPointerDownEvent(object sender, EventArgs e)
        {
            // Dragging starts only for a selected target that may move.
            if (!target.IsSelected) return;
            if (!target.CanMove) return;
            draging = target.StartCoroutine(StartDrag());

            MonoBehaviour.print("鼠标按下");
        }

        void Target_OnLeftPointerUpEvent(object sender, EventArgs e)
        {
            if (!target.CanMove) return;

            MonoBehaviour.print("鼠标抬起");
            // Stops the drag polling, then snaps once to the chosen edges on release.
            if (draging != null)
                target.StopCoroutine(draging);
            if (target.IsSelected && this.Enable && autoalignment)
            {
                CheckedDo();
            }

        }

        void Target_OnUpdateEvent(object sender, EventArgs e)
        {
            //不写在底下是因为不知道Enable=false是否会破坏底下的代码
            IRule defaultRule = target.Rules[typeof(Rule_MoveOnGround_default)];
            // Runs on every update so only this rule moves the target while it exists.
            if (defaultRule != null)
                defaultRule.Enable = false;
            if (!target.CanMove) return;

            // Guides are hidden whenever the rule is off, the target is not selected or snapping
            // is disabled.
            if (!Enable || !target.IsSelected || !autoalignment)
            {
                HideLines();
                return;
            }
        }

        void Target_OnDestroyEvent(object sender, EventArgs e)
        {
            if (line != null)
            {
                // Releases the Vectrosity line together with the target.
                VectorLine.Destroy(ref line);
            }
        }
        #endregion






    }
}
