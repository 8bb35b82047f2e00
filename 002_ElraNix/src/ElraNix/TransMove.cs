/*
 * Handles first-person walking and furniture selection in the room view. Each frame the arrow or
 * WASD keys move a CharacterController along the camera's horizontal heading. Static pointer and
 * selection events from Target_UnityBoxCollider drive the hover glows and the selected object's
 * highlight, and selected_object is the state that the color, highlight and hover handlers share.
 * A static instance gives other code access, and raycast helpers find the mesh collider behind an
 * object or under a screen point.
 */
using UnityEngine;
using System.Collections.Generic;
using InterfaceIO;
using ElraNix.DataNotConfuser;
using Assets.Plugins.GalbevelObjectPlacement.Scripts.Targets;

namespace ElraNix
{
    public class TransMove : MonoBehaviour
    {
        public static TransMove instance;
        public enum keyCodeType { key_a, key_d, key_s, key_w, key_forward, key_back, key_left, key_right };
        //装修漫游的碰撞器
        public CharacterController First_person;
        GameObject selected_object;
        //相机
        [SerializeField]
        GameObject camera;
        //暴露的人物移动速度
        [SerializeField]
        float Person_Movespeed_PerSecond;
        //装修的材质
        public Material change_mat;
        //碰撞变量
        Vector3 shift_pos;
        //限制开关屏蔽碰撞信息
        bool isSelect;
        bool isdelete;
        // 允许点击的TAG
        public List<string> tags = new List<string>();
        #region Private Data
        GameObject newproductobj;
        public UnityEngine.Color selectColor = new Color(1f, 0, 0, 1f);
        Vector3 vec_move_direction;
        #endregion
        void Awake()
        {
            // A second copy logs an error and leaves the first one registered as instance.
            if (instance != null)
            {
                Debuger.LogError("Check plz, you used two TransMove scripts!!!");
                return;
            }

            instance = this;
        }

		public UnityEngine.Collider placeMeshCollider;
		float m_fTimeSinceStartup = 0;
        // Use this for initialization
        UnityEngine.Plane floor_plane = new UnityEngine.Plane();
        void Start()
        {
            // ground plane;
            floor_plane.SetNormalAndPosition(new UnityEngine.Vector3(0, 1, 0),new UnityEngine.Vector3(0,0,0));
            // The furniture under the mouse glows; the selected one is what the colour and highlight methods act on.
            Target_UnityBoxCollider.OnAnyPointerEnterEvent += Target_OnAnyPointerEnterEvent;
            Target_UnityBoxCollider.OnAnyPointerExitEvent += Target_OnAnyPointerExitEvent;
            Target_UnityBoxCollider.OnAnySelectedEvent += Target_OnAnySelectedEvent;
            Target_UnityBoxCollider.OnAnyDeSelectedEvent += Target_OnAnyDeSelectedEvent;
        }

        /// <summary>
        /// Unsubscribing from the static events matters because they outlive this component;
        /// without it, a destroyed TransMove would keep receiving callbacks.
        /// </summary>
        void OnDestroy()
        {
            Target_UnityBoxCollider.OnAnyPointerEnterEvent -= Target_OnAnyPointerEnterEvent;
            Target_UnityBoxCollider.OnAnyPointerExitEvent -= Target_OnAnyPointerExitEvent;
            Target_UnityBoxCollider.OnAnySelectedEvent -= Target_OnAnySelectedEvent;
            Target_UnityBoxCollider.OnAnyDeSelectedEvent -= Target_OnAnyDeSelectedEvent;
        }

        private void Target_OnAnyPointerEnterEvent(object sender, System.EventArgs e)
        {
            GameObject _target = (sender as Target_UnityBoxCollider).gameObject;
            // The selected object keeps its selection highlight, so hover enter and exit leave it
            // alone.
            if (_target != selected_object)
            {
                _target.GetComponent<HighlightableObject>().ConstantOn();
            }
        }

        private void Target_OnAnyPointerExitEvent(object sender, System.EventArgs e)
        {
            GameObject _target = (sender as Target_UnityBoxCollider).gameObject;
            if (_target != selected_object)
            {
                _target.GetComponent<HighlightableObject>().ConstantOff();
            }
        }

        private void Target_OnAnySelectedEvent(object sender, Target_UnityBoxCollider.SelecteEventArgs e)
        {
            // The old object's highlight must be cleared before the reference changes, since
            // setSelectObjectHightlight acts only on whatever selected_object currently holds.
            setSelectObjectHightlight(false);
            selected_object = e.selected.gameObject;
            setSelectObjectHightlight(true);
        }

        private void Target_OnAnyDeSelectedEvent(object sender, Target_UnityBoxCollider.SelecteEventArgs e)
        {
            // A deselect event for some other object is ignored, so it cannot clear the current
            // selection.
            if (e.selected.gameObject == selected_object)
            {
                setSelectObjectHightlight(false);
                selected_object = null;
            }
        }

        // Update is called once per frame
        void Update()
        {
            KeyBoardOperation();
        }

        private void KeyBoardOperation()
        {
            // The else-if chain moves in only one direction per frame, with priority left,
            // forward, back, right, so holding two keys never combines into a diagonal.
            if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
            {
                vec_move_direction = camera.transform.TransformDirection(Vector3.left);
                // The camera direction is flattened to the XZ plane and renormalised so that
                // looking up or down does not slow walking. For example, a camera pitched 30° down
                // has forward (0, -0.5, 0.866), which is flattened to (0, 0, 0.866) and normalised
                // to (0, 0, 1), then scaled by speed and deltaTime to give per-second units.
                First_person.Move(new Vector3(vec_move_direction.x, 0, vec_move_direction.z).normalized * Person_Movespeed_PerSecond * Time.deltaTime);
            }
            else if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
            {
                vec_move_direction = camera.transform.TransformDirection(Vector3.forward);
                First_person.Move(new Vector3(vec_move_direction.x, 0, vec_move_direction.z).normalized * Person_Movespeed_PerSecond * Time.deltaTime);

            }
            else if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
            {
                vec_move_direction = camera.transform.TransformDirection(Vector3.back);
                First_person.Move(new Vector3(vec_move_direction.x, 0, vec_move_direction.z).normalized * Person_Movespeed_PerSecond * Time.deltaTime);

            }
            else if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
            {
                vec_move_direction = camera.transform.TransformDirection(Vector3.right);
                First_person.Move(new Vector3(vec_move_direction.x, 0, vec_move_direction.z).normalized * Person_Movespeed_PerSecond * Time.deltaTime);
            }
        }

        /// <summary>
        /// Casts a ray up to 10 units long from the main camera toward obj, skips obj's own hits
        /// and keeps the nearest other hit. It returns that collider if it is a MeshCollider,
        /// otherwise null. Because the search starts at distance 10, only hits strictly closer than
        /// 10 are kept.
        /// </summary>
        public UnityEngine.MeshCollider getPlaceMeshCollider(UnityEngine.GameObject obj, UnityEngine.Vector2 topos)
        {
            Ray _ray = new Ray(UnityEngine.Camera.main.gameObject.transform.position, obj.transform.position - UnityEngine.Camera.main.gameObject.transform.position);
            RaycastHit[] _hitobj = Physics.RaycastAll(_ray, 10);

            if (_hitobj.Length == 0)
            {
                return null;
            }

            int _hitCount = _hitobj.Length;
            RaycastHit _finalhit = new RaycastHit();
			_finalhit.distance=10f;
            for (int i = 0 ; i < _hitCount; i++)
            {
                if (_hitobj[i].collider.gameObject == obj)
                {
                    continue;
                }
                if (_hitobj[i].collider.gameObject != null && _hitobj[i].distance < _finalhit.distance)
                {
                    _finalhit = _hitobj[i];
                }
            }

            // A default RaycastHit has no collider, so this catches the case where every hit
            // belonged to obj itself.
            if (_finalhit.collider == null)
            {
                return null;
            }

            Debuger.Log("obj.name: " + obj.name + "hitobject.pickedObject.name : " + _finalhit.collider.gameObject.name);

            if (_finalhit.collider is UnityEngine.MeshCollider)
            {
                return _finalhit.collider as UnityEngine.MeshCollider;
            }
            else
            {
                Debuger.Log("hitobj collider is not mesh collider : " + _finalhit.collider.gameObject.name);
                return null;
            }
        }

        public void SetSelectobjectColor()
        {
            if (selected_object != null)
            {
                Debuger.Log("material_name==" + selected_object.GetComponent<Renderer>().material.name);
                selected_object.GetComponent<Renderer>().material = change_mat;
                Debuger.Log("material new name==" + selected_object.GetComponent<Renderer>().material.name);
            }
        }
		/// <summary>
		/// Turning the highlight on adds a HighlightableObject if the object lacks one and lights
		/// it immediately in selectColor. Turning it off only switches off an existing component,
		/// and with no selection nothing happens.
		/// </summary>
		public void setSelectObjectHightlight(bool isHighlight=false)
		{
			if (selected_object!=null) {
				if (isHighlight) 
				{
					HighlightableObject s = selected_object.GetComponent<HighlightableObject> ();
					if (s == null) 
					{
						
						// add the component
						selected_object.AddComponent<HighlightableObject> ();
						s = selected_object.GetComponent<HighlightableObject> ();
					}
					s.ConstantOnImmediate(selectColor);
				}
				else
				{
					HighlightableObject s = selected_object.GetComponent<HighlightableObject> ();
					if (s != null) 
					{
						s.ConstantOffImmediate ();
					}
				}
			}
		}

        private UnityEngine.MeshCollider getMeshColliderFromPosition(UnityEngine.GameObject obj, UnityEngine.Vector2 _position)
        {
            // 点击碰撞过地面碰撞器会返空  
            RaycastHit _hitobj;
            // 点击碰撞的物体
            if (!Physics.Raycast(Camera.main.ScreenPointToRay(_position), out _hitobj))
            {
                return null;
            }

            // obj的meshCollider，作为是否点击到真正物体的辨别
            MeshCollider meshCollider = _hitobj.collider as MeshCollider;
            // 当点击到地面时，返回空
            if (meshCollider == null || meshCollider.sharedMesh == null)
            {
                // A collider that is not a MeshCollider, or a MeshCollider with no shared mesh,
                // counts as not hitting an object.
                return null;
            }

            return meshCollider;
        }

		public static MeshCollider getMeshColliderFromPosition(UnityEngine.Vector3 _position)
		{
			return null;
		}
    }
}
