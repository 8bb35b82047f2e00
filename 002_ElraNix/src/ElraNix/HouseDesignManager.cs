/*
 * Loads a saved house design into the scene and keeps track of the furniture objects it creates.
 * The component registers itself as a static singleton when it wakes and chooses the API
 * environment. Before building anything it asks the model manager for the model's download state.
 * If the download has not started, it queues it, then polls in coroutines until the model is
 * loaded. LoadScene clears the old house and starts loadFromHouseDesignDataThread, which loads the
 * scene bundle, restores the preset pieces, places the first-person rig, builds each furniture
 * list in turn and raises the load events. Each created furniture object is recorded against its
 * data object in data_obj_list_dict, and the reset and removal methods use that record.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO.Compression;
using System.IO;
using System;
using ElraNix;
using ElraNix.Pack;
using Assets.Zenvadex.Modules.GalbevelUI2.Scripts;
using Assets.Plugins.GalbevelObjectPlacement.Scripts.Targets;

using ElraNix.DataNotConfuser;
using UnityEngine.SceneManagement;
namespace ElraNix
{

    /// <summary>
    /// Awake overwrites the static instance, so the last of these components to wake is the one
    /// other code reaches through instance.
    /// </summary>
    public class HouseDesignManager : MonoBehaviour
    {
        #region 单例模式


        /// <summary>
        /// Several methods below, such as RemoveAllElements and GetHouseSelectedStyleList, read
        /// instance instead of this, so they act on whichever component woke last.
        /// </summary>
        public static HouseDesignManager instance = null;

        /// <summary>
        /// Counter shared by house and furniture creation. createFurnitureModel adds its current
        /// value to the model name and then increments it: for example, model name "sofa" with
        /// index 3 gives "sofa3", and the next object is built with index 4.
        /// </summary>
        public int modelIndex;

        /// <summary>
        /// Static, so subscribers need no reference to a component; it is raised right after
        /// OnLoadSceneEvent each time loadFromHouseDesignDataThread finishes.
        /// </summary>
        public static event EventHandler OnLoadAnySceneEvent;

        /// <summary>
        /// Raised when loadFromHouseDesignDataThread finishes building the house and all its
        /// furniture lists; LoadVRScene does not raise it.
        /// </summary>
        public event EventHandler OnLoadSceneEvent;

        /// <summary>
        /// Replaces house_id from outside; resetAndRemoveHouse sets it back to null and LoadScene
        /// sets it to the id it is given.
        /// </summary>
        public void setHouseId(string _str)
        {
            house_id = _str;
        }

        /// <summary>
        /// Registers the singleton first, then optionally clears the cache and turns on logging,
        /// and finally sets both base URLs for the test or production environment according to
        /// IsTestServer.
        /// </summary>
        public void Awake()
        {
            HouseDesignManager.instance = this;
            // Caching.CleanCache removes every cached asset bundle, so bundles fetched later
            // through LoadFromCacheOrDownload are downloaded again.
            if (isCachRemove)
            {
                //移除Unity的Cache 文件
                Caching.CleanCache();
            }

            if (IsDebuger)
            {
                Debuger.EnableLog = true;
            }
            // Both base URLs are set together in each branch, so the API and mall addresses always
            // come from the same environment.
            if (IsTestServer)
            {
                UrlManager.base_url = "http://api-test.example/";
                UrlManager.base_mall_url = "http://mall-test.example/";
            }
            else
            {
                UrlManager.base_url = "http://api.example/";
                UrlManager.base_mall_url = "http://mall.example/";
            }
        }

        #endregion
        /// <summary>
        /// Parent of the house root. LoadScene, LoadVRScene and createHouseModel all use
        /// root.transform, so it has to be assigned in the Inspector.
        /// </summary>
        [SerializeField]
        private GameObject root;
        /// <summary>
        /// Parent of every created furniture object. LoadScene and LoadVRScene make a fresh empty
        /// one, createHouseModel replaces it with the house model instance, and resetAndRemoveHouse
        /// destroys it together with its children.
        /// </summary>
        private GameObject houseRoot;
        /// <summary>
        /// Filled in Start, or later by the availability checks if ModelManager did not yet exist
        /// when Start ran.
        /// </summary>
        public ModelManager mModelManager;
        [SerializeField]
        private DataNotConfuser.UIData currentDownloadData;
        public bool isCachRemove;
        /// <summary>
        /// Taken from the design content in LoadScene; loadFromHouseDesignDataThread reads its
        /// bundle address and scene name, so LoadScene has to set it before that coroutine starts.
        /// </summary>
        public DataNotConfuser.HouseMessage m_HouseMessage;
        public string house_id;

        public GameObject firstPersonPrefab;
        public GameObject mainCameraObject;
        public bool IsDebuger = false;
        [SerializeField]
        private bool IsTestServer;  //是否是测试服务器
        public string userid = "109";

        /// <summary>
        /// Set by LoadScene. LoadPreProductData reads its preset product list to restore the pieces
        /// the design kept or removed.
        /// </summary>
        private DataNotConfuser.HouseDesignContent m_HouseDesignContent;   //当前户型的设计数据

        [SerializeField]
        public Dictionary<DataNotConfuser.UIData, List<GameObject>> data_obj_list_dict = new Dictionary<DataNotConfuser.UIData, List<GameObject>>();

        [SerializeField]
        public Dictionary<string, string> m_EffectImage_Dict = new Dictionary<string, string>();       //效果图截图字典
        /// <summary>
        /// Same role for VR screenshots, joined by GetNewVRImageIdsString.
        /// </summary>
        public Dictionary<string, string> m_VRImage_Dict = new Dictionary<string, string>();      //VR图截图字典

        /// <summary>
        /// Both stay -1 until LoadScene stores its type argument in them.
        /// </summary>
        public int mPreType = -1;
        public int mType = -1;

        /// <summary>
        /// Start runs after Awake of the objects in the loaded scene, so ModelManager.instance is
        /// set by now if that component exists. If it is not, the availability checks try the
        /// lookup again each time they run.
        /// </summary>
        void Start()
        {
            if (ModelManager.instance != null)
            {
                mModelManager = ModelManager.instance;
            }
            else
            {
                Debuger.Log("ModelManager.instance is null!");
            }
            // Replaces the dictionary, so any objects recorded before Start are forgotten without
            // being destroyed.
            data_obj_list_dict = new Dictionary<DataNotConfuser.UIData, List<GameObject>>();
        }

        /// <summary>
        /// Appends the object to the list for its data and creates the list on first use; adding
        /// the same object twice stores it twice.
        /// </summary>
        public void saveGameObject2Dict(DataNotConfuser.UIData _data, GameObject _obj)
        {
            if (data_obj_list_dict.ContainsKey(_data))
            {
                data_obj_list_dict[_data].Add(_obj);
            }
            else
            {
                List<GameObject> gameObject_list = new List<GameObject>();
                gameObject_list.Add(_obj);
                data_obj_list_dict.Add(_data, gameObject_list);
            }
        }

        /// <summary>
        /// Takes one object out of every recorded list, then hides it if it is a preset piece or
        /// destroys it otherwise. When _data is null, the method looks for a
        /// ProductBaseDataBehaviour on the object; if there is none, it logs an error and returns
        /// before changing anything.
        /// </summary>
        public void removeProductInstanceFromDict(GameObject _obj, DataNotConfuser.UIData _data = null)
        {
            if (_data == null)
            {
                ProductBaseDataBehaviour pb = _obj.GetComponent<ProductBaseDataBehaviour>();
                if (pb == null)
                {
                    Debuger.LogError("对不起，你要删除的对象没有ProductBaseDataBehaviour脚本！");
                    return;
                }
                _data = pb.productBaseData;
            }
            // The object's own data request may have swapped in a new data object since it was
            // recorded, so every list is cleared of it.
            foreach (List<GameObject> list in data_obj_list_dict.Values)
            {
                list.Remove(_obj);
            }
            // Preset pieces are reached by index in LoadPreProductData and
            // LoadPresetFurnitureInfo, so they are deactivated rather than destroyed to keep a
            // live object at every index of productList.
            if (PreSceneManager.instance != null && PreSceneManager.instance.productList != null && PreSceneManager.instance.productList.Contains(_obj))
            {
                _obj.SetActive(false);
            }
            else
            {
                Destroy(_obj);
            }
        }

        /// <summary>
        /// 根据url判断加载状态
        /// </summary>
        /// <param name="_abs_url"></param>
        /// <returns></returns>
        public DataNotConfuser.LoadingState IsSceneBundleAvaible(string _abs_url)
        {
            return isModelAvailble(_abs_url, _abs_url);
        }

        /// <summary>
        /// Each availability check first fills mModelManager from the singleton if it is missing,
        /// and reports NotStart while no model manager exists.
        /// </summary>
        public DataNotConfuser.LoadingState isModelAvailble(string _code, string _url)
        {
            if (mModelManager == null)
            {
                if (ModelManager.instance != null)
                {
                    mModelManager = ModelManager.instance;
                }
                else
                {
                    return DataNotConfuser.LoadingState.NotStart;
                }
            }
            return mModelManager.getDownloadState(_code, _url);
        }

        /// <summary>
        /// Lookup by model name alone; LoadFurnitureModel relies on it.
        /// </summary>
        public DataNotConfuser.LoadingState IsModelAvailble(string _model_name)
        {
            if (mModelManager == null)
            {
                if (ModelManager.instance != null)
                {
                    mModelManager = ModelManager.instance;
                }
                else
                {
                    return DataNotConfuser.LoadingState.NotStart;
                }
            }
            return mModelManager.getDownloadState(_model_name);
        }

        /// <summary>
        /// Chooses the key by data type: a house is looked up by win_name, a product by model_name,
        /// and any other data reports NotStart.
        /// </summary>
        public DataNotConfuser.LoadingState isModelAvailble(DataNotConfuser.UIData _data)
        {
            if (mModelManager == null)
            {
                if (ModelManager.instance != null)
                {
                    mModelManager = ModelManager.instance;
                }
                else
                {
                    return DataNotConfuser.LoadingState.NotStart;
                }
            }
            if (_data is DataNotConfuser.HouseMessage)
            {
                Debuger.Log("Check House Data!");
                return mModelManager.getDownloadState((_data as DataNotConfuser.HouseMessage).win_name);
            }
            else if (_data is DataNotConfuser.ProductBaseData)
            {
                return mModelManager.getDownloadState((_data as DataNotConfuser.ProductBaseData).model_name);
            }
            else
            {
                Debuger.Log("不是户型或者家具的模型下载还没有实施完毕！！");
                return DataNotConfuser.LoadingState.NotStart;
            }
        }
        /// <summary>
        /// 根据城户型的数据创建户型模型
        /// </summary>
        /// <param name="_house"></param>
        public void createHouseModel(DataNotConfuser.HouseMessage _house)
        {
            DataNotConfuser.LoadingState loadingstate = isModelAvailble(_house);
            if (loadingstate == DataNotConfuser.LoadingState.Loaded)
            {
                // The new instance becomes houseRoot, so furniture created after this is parented
                // under the house model.
                houseRoot = mModelManager.getModelInstance(_house.win_name);
                Debuger.Log("create HouseRoot!!!");
                if (houseRoot != null)
                {
                    // Incremented together with furniture creation, so names built from modelIndex
                    // stay distinct across both.
                    modelIndex++;
                    HouseBehaviour tempBehaviour = houseRoot.GetComponent<HouseBehaviour>();

                    houseRoot.transform.SetParent(root.transform);
                    Debuger.Log("create HouseRoot22222!!!");
                    // The model may already carry a HouseBehaviour; one is added only when it is
                    // missing, so setData always has a target.
                    if (tempBehaviour == null)
                    {
                        tempBehaviour = houseRoot.AddComponent<HouseBehaviour>();
                    }
                    tempBehaviour.setData(_house);
                }
                else
                {
                    Debuger.Log("Error when createHouseModel!!!");
                }

            }
            else if (loadingstate == DataNotConfuser.LoadingState.Loading)   //正在下载中 等待
            {
                StartCoroutine(createHouseModelWaitingThread(_house));
            }
            else//未开始 开始
            {
                mModelManager.addSingleProductModel(_house.win_name);
                StartCoroutine(createHouseModelWaitingThread(_house));
            }
        }

        /// <summary>
        /// Polls every 0.05 s with no time limit. If the state never reaches Loaded, the coroutine
        /// keeps running until its object is deactivated or destroyed.
        /// </summary>
        IEnumerator createHouseModelWaitingThread(DataNotConfuser.HouseMessage _house)
        {
            while (isModelAvailble(_house) != DataNotConfuser.LoadingState.Loaded)
            {
                yield return new WaitForSeconds(0.05f);
            }
            // By now the state is Loaded, so createHouseModel takes its creation branch.
            createHouseModel(_house);
            yield return null;
        }

        /// <summary>
        /// 载入家具模型
        /// </summary>
        /// <param name="_productBaseData"></param>
        public void loadFurnitureModel(DataNotConfuser.ProductBaseData _productBaseData)
        {
            DataNotConfuser.LoadingState loadingstate = isModelAvailble(_productBaseData);
            if (loadingstate != DataNotConfuser.LoadingState.Loaded && loadingstate != DataNotConfuser.LoadingState.Loading)
            {
                mModelManager.addSingleProductModel(_productBaseData.model_name);
            }
        }

        /// <summary>
        /// 载入家具模型
        /// </summary>
        /// <param name="_model_code"></param>
        public void LoadFurnitureModel(string _model_code)
        {
            DataNotConfuser.LoadingState loadingstate = IsModelAvailble(_model_code);
            if (loadingstate != DataNotConfuser.LoadingState.Loaded && loadingstate != DataNotConfuser.LoadingState.Loading)
            {
                mModelManager.addSingleProductModel(_model_code);
            }
        }


        /// <summary>
        /// 根据家具数据创建家具模型
        /// </summary>
        /// <param name="_productBaseData"></param>
        public void createFurnitureModel(DataNotConfuser.ProductBaseData _productBaseData)
        {
            DataNotConfuser.LoadingState loadingstate = isModelAvailble(_productBaseData);
            if (loadingstate == DataNotConfuser.LoadingState.Loaded)
            {
                GameObject tempObj = mModelManager.getModelInstance(_productBaseData.model_name);
                if (tempObj != null)
                {
                    tempObj.name = _productBaseData.model_name + modelIndex.ToString();
                    tempObj.tag = ObjectTag.furniture;
                    modelIndex++;
                    // Parents to houseRoot, so a house root has to exist when this runs.
                    tempObj.transform.SetParent(houseRoot.transform);
                    ProductBaseDataBehaviour tempBehaviour = tempObj.GetComponent<ProductBaseDataBehaviour>();
                    if (tempBehaviour == null)
                    {
                        tempBehaviour = tempObj.AddComponent<ProductBaseDataBehaviour>();
                    }
                    tempBehaviour.setData(_productBaseData);
                    //存储数据和对象的唯一关系
                    saveGameObject2Dict(_productBaseData, tempObj);

                    if (TransMove.instance != null)
                    {
                    }
                    else
                    {
                        Debuger.LogError("TransMove is null!");
                    }
                    // Created furniture stands where its model stands, at the middle of the house, and the
                    // placement rules move it from there.
                    tempObj.AddComponent<Target_UnityBoxCollider>();
                }
                else
                {
                    Debuger.Log("Error when createFurnitureModel!!!");
                    Debuger.LogError("##############################################Error when createFurnitureModel!!!");

                }
            }
            else if (loadingstate == DataNotConfuser.LoadingState.Loading)//正在下载中 等待
            {
                Debuger.Log("HouseDesignManager.createFurnitureModel Loading state!");
                StartCoroutine(createFurnitureModelWaitingThread(_productBaseData));
            }
            else//未开始 开始
            {

                mModelManager.addSingleProductModel(_productBaseData.model_name);
                StartCoroutine(createFurnitureModelWaitingThread(_productBaseData));
            }
        }

        /// <summary>
        /// Same 0.05 s poll as the house wait; it calls createFurnitureModel again once the model
        /// is loaded.
        /// </summary>
        IEnumerator createFurnitureModelWaitingThread(DataNotConfuser.ProductBaseData _productBaseData)
        {
            while (isModelAvailble(_productBaseData) != DataNotConfuser.LoadingState.Loaded)
            {
                yield return new WaitForSeconds(0.05f);
            }
            createFurnitureModel(_productBaseData);
            yield return null;
        }

        /// <summary>
        /// 根据产品实例去创建家具模型
        /// </summary>
        /// <param name="_instance_list"></param>
        /// <returns></returns>
        public IEnumerator createFurnitureModelFromProductInstanceList(DataNotConfuser.ProductInstanceList _instance_list)
        {

            DataNotConfuser.ProductBaseData productBaseData = new DataNotConfuser.ProductBaseData();
            productBaseData.model_name = _instance_list.modelname;
            productBaseData.goods_id = _instance_list.productid;

            DataNotConfuser.LoadingState loadingstate = isModelAvailble(productBaseData);
            if (loadingstate != DataNotConfuser.LoadingState.Loaded && loadingstate != DataNotConfuser.LoadingState.Loading)
            {
                mModelManager.addSingleProductModel(_instance_list.modelname);
            }
            yield return new WaitForFixedUpdate();
            // Polls once per frame, at the end of the frame, until the model is Loaded, with no
            // time limit.
            while (isModelAvailble(productBaseData) != DataNotConfuser.LoadingState.Loaded)
            {
                yield return new WaitForEndOfFrame();
            }
            // Waiting on the details coroutine means every instance below gets its data after the
            // request has finished.
            yield return StartCoroutine(APIConnection.instance.loadProductDetailsDataThread(productBaseData));
            int len = _instance_list.objinstance.Count;
            for (int i = 0; i < len; i++)
            {

                Vector3 pos = StaticFunction.convertArrayToVector3(_instance_list.objinstance[i].position);
                Quaternion rot = StaticFunction.convertArrayToQuaternion(_instance_list.objinstance[i].rotation);
                Vector3 scale = StaticFunction.convertArrayToVector3(_instance_list.objinstance[i].scale);
                // getModelInstance can still return null here, so the loop retries every fixed
                // step until it returns an instance.
                GameObject tempObj = mModelManager.getModelInstance(_instance_list.modelname);
                while (tempObj == null)
                {
                    yield return new WaitForFixedUpdate();
                    tempObj = mModelManager.getModelInstance(_instance_list.modelname);
                }
                tempObj.name = _instance_list.objinstance[i].name;
                tempObj.tag = ObjectTag.furniture;
                tempObj.transform.SetParent(houseRoot.transform);
                // The saved position and rotation are applied in world space after parenting,
                // while the saved scale is applied as local scale.
                tempObj.transform.position = pos;
                tempObj.transform.rotation = rot;
                tempObj.transform.localScale = scale;
                ProductBaseDataBehaviour tempBehaviour = tempObj.GetComponent<ProductBaseDataBehaviour>();
                // LoadProductBaseData is started only for a behaviour added here; a behaviour
                // already on the model keeps its own state. setData runs in both cases.
                if (tempBehaviour == null)
                {
                    tempBehaviour = tempObj.AddComponent<ProductBaseDataBehaviour>();
                    tempBehaviour.LoadProductBaseData(_instance_list.productid);
                }
                tempBehaviour.setData(productBaseData);
                //存储数据和对象的唯一关系
                saveGameObject2Dict(productBaseData, tempObj);
                // The instance is shown only after its transform, data and dictionary record are
                // all set.
                tempObj.SetActive(true);
            }
            yield return null;
        }

        /// <summary>
        /// Replaces escaped quotes with plain ones and trims before parsing: for example,
        /// {\"id\":1} becomes {"id":1}. Unlike the static version, a parse error here is not caught
        /// and reaches the caller.
        /// </summary>
        private void GetHouseDesignContent(string _content)
        {
            string str = _content.Replace("\\\"", "\"").Trim();
            Debuger.Log("s: " + str);
            m_HouseDesignContent = LitJson.JsonMapper.ToObject<DataNotConfuser.HouseDesignContent>(str);
        }

        /// <summary>
        /// Un-escapes quotes the same way but does not trim. Any parse error is logged and null is
        /// returned, so callers have to check for null.
        /// </summary>
        public static DataNotConfuser.HouseDesignContent StaticGetHouseDesignContent(string _content)
        {
            try
            {
                Debuger.Log("_content: " + _content);
                string str = _content.Replace("\\\"", "\"");
                Debuger.Log("解析的设计数据Json: " + str);
                return LitJson.JsonMapper.ToObject<DataNotConfuser.HouseDesignContent>(str);
            }
            catch (Exception ex)
            {
                Debuger.LogError(ex.Message);
                return null;
            }

        }


        /// <summary>
        /// 载入白模数据
        /// </summary>
        private void LoadPreProductData()
        {
            if (PreSceneManager.instance == null)
            {
                return;
            }
            if (m_HouseDesignContent == null)
            {
                LoadPresetFurnitureInfo();
                return;
            }
            if (m_HouseDesignContent.preProductInfoList == null)
            {
                LoadPresetFurnitureInfo();
                return;
            }
            int preProductlen = m_HouseDesignContent.preProductInfoList.Count;
            if (preProductlen == 0)
            {
                return;
            }
            // Index matching only holds when both lists have the same length, so on a mismatch
            // every preset stays as the scene placed it.
            if (PreSceneManager.instance.productList.Count != preProductlen)
            {
                return;
            }
            for (int i = 0; i < preProductlen; i++)
            {
                // isremove 0 keeps the piece: it is shown and moved to its saved position and
                // rotation. Any other value hides it. A name mismatch is only logged, and the
                // saved transform is still applied.
                if (m_HouseDesignContent.preProductInfoList[i].isremove == 0)
                {
                    PreSceneManager.instance.productList[i].SetActive(true);
                    GameObject tempObj = PreSceneManager.instance.productList[i];
                    if (m_HouseDesignContent.preProductInfoList[i].name != tempObj.name)
                    {
                        Debuger.LogError("载入的名称和场景里面的名称不一致！");
                    }
                    tempObj.transform.position = StaticFunction.convertArrayToVector3(m_HouseDesignContent.preProductInfoList[i].position);
                    tempObj.transform.rotation = StaticFunction.convertArrayToQuaternion(m_HouseDesignContent.preProductInfoList[i].rotation);
                }
                else if (PreSceneManager.instance.productList[i] != null)
                {
                    PreSceneManager.instance.productList[i].SetActive(false);
                }
            }
            LoadPresetFurnitureInfo();
        }

        /// <summary>
        /// For each active preset whose PresetProductBehaviour has an id, ensures a
        /// ProductBaseDataBehaviour exists and starts loading its data. The load is skipped when it
        /// is already loaded or loading, so repeat calls send no second request. Inactive presets,
        /// and presets without that behaviour or id, are skipped.
        /// </summary>
        private void LoadPresetFurnitureInfo()
        {
            if (PreSceneManager.instance == null)
            {
                return;
            }
            if (PreSceneManager.instance.productList != null)
            {
                int presetFurnitureLen = PreSceneManager.instance.productList.Count;
                if (presetFurnitureLen == 0)
                {
                    return;
                }
                for (int j = 0; j < presetFurnitureLen; j++)
                {
                    if (PreSceneManager.instance.productList[j].activeSelf)
                    {
                        GameObject tempObj = PreSceneManager.instance.productList[j];
                        PresetProductBehaviour pb = tempObj.GetComponent<PresetProductBehaviour>();
                        if (pb == null)
                        {
                            continue;
                        }
                        if (pb.id == null)
                        {
                            continue;
                        }
                        ProductBaseDataBehaviour tempBehaviour = tempObj.GetComponent<ProductBaseDataBehaviour>();
                        if (tempBehaviour == null)
                        {
                            tempBehaviour = tempObj.AddComponent<ProductBaseDataBehaviour>();
                        }
                        if (tempBehaviour.m_LoadingState != DataNotConfuser.LoadingState.Loaded && tempBehaviour.m_LoadingState != DataNotConfuser.LoadingState.Loading)
                        {
                            tempBehaviour.LoadProductBaseData(pb.id);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 重置
        /// </summary>
        public void resetKeepHouse()
        {
            if (data_obj_list_dict == null)
            {
                return;
            }
            int len_dict = data_obj_list_dict.Count;
            if (len_dict == 0)
            {
                return;
            }
            List<DataNotConfuser.UIData> obj_keys = new List<DataNotConfuser.UIData>(data_obj_list_dict.Keys);
            for (int i = 0; i < len_dict; i++)
            {
                List<GameObject> gameObject_list = data_obj_list_dict[obj_keys[i]];
                int len_gameObject_list = gameObject_list.Count;
                for (int k = 0; k < len_gameObject_list; k++)
                {
                    // Always takes the head of the list, so after Count removals the list is
                    // empty; for a list of three, items are taken from index 0 three times.
                    GameObject tempObj = gameObject_list[0];
                    gameObject_list.Remove(tempObj);
                    Destroy(tempObj);
                }
            }
            data_obj_list_dict.Clear();
        }
        /// <summary>
        /// 重置
        /// </summary>
        public void resetAndRemoveHouse()
        {
            if (data_obj_list_dict != null)
            {
                data_obj_list_dict.Clear();
            }
            if (houseRoot != null)
            {
                Destroy(houseRoot);
                houseRoot = null;
            }
            house_id = null;
            m_EffectImage_Dict.Clear();
            m_VRImage_Dict.Clear();
        }

        /// <summary>
        /// The order matters. The bundle's scene has to finish loading before its preset pieces can
        /// be restored, and houseRoot has to exist before furniture is parented to it. The scene
        /// comes from m_HouseMessage, not from _content, so LoadScene has to set that field first.
        /// </summary>
        public IEnumerator loadFromHouseDesignDataThread(DataNotConfuser.HouseDesignContent _content)
        {
            Debuger.Log(" public IEnumerator loadFromDesignDataThread(HouseDesignContent _content)");
            yield return StartCoroutine(LoadSceneThread(m_HouseMessage.asset_win, m_HouseMessage.win_name));
            LoadPreProductData();
            // Waits a fixed step at a time for as long as houseRoot is null or destroyed.
            while (houseRoot == null)
            {
                yield return new WaitForFixedUpdate();
            }

            // Without saved first-person data, the rig is moved to the default position (0, 1.66,
            // 0) and its scale is left unchanged.
            if (_content.firstpersondata != null)
            {
                if (firstPersonPrefab != null)
                {
                    firstPersonPrefab.transform.position = StaticFunction.convertArrayToVector3(_content.firstpersondata.position);
                    Debuger.Log("FirstPersonPrefab postion: " + StaticFunction.convertArrayToVector3(_content.firstpersondata.position).ToString());
                    Debuger.Log("FirstPersonPrefab postion: " + firstPersonPrefab.transform.position.ToString());
                    firstPersonPrefab.transform.localScale = StaticFunction.convertArrayToVector3(_content.firstpersondata.scale);
                }
                if (mainCameraObject != null)
                {
                    mainCameraObject.transform.rotation = StaticFunction.convertArrayToQuaternion(_content.firstpersondata.rotation);
                }
            }
            else
            {
                if (firstPersonPrefab != null)
                {
                    firstPersonPrefab.transform.position = new Vector3(0f, 1.66f, 0);
                }
                if (mainCameraObject != null)
                {
                    mainCameraObject.transform.rotation = new Quaternion(0f, 0f, 0f, 0f);
                }
            }
            if (_content.productinstancelist != null)
            {
                List<DataNotConfuser.ProductInstanceList> productlist = _content.productinstancelist;
                int len = productlist.Count;
                for (int i = 0; i < len; i++)
                {
                    // Lists with no instances are skipped. The others are built one after another,
                    // each finishing before the next starts.
                    if (productlist[i].objinstance.Count == 0)
                    {
                        continue;
                    }
                    yield return StartCoroutine(createFurnitureModelFromProductInstanceList(productlist[i]));
                }
            }
            Debuger.Log("/触发 场景加载的事件*************");
            // Both events fire only after every furniture list has been built.
            if (OnLoadSceneEvent != null)
            {
                OnLoadSceneEvent(this, System.EventArgs.Empty);
            }
            if (OnLoadAnySceneEvent != null)
            {
                OnLoadAnySceneEvent(this, System.EventArgs.Empty);
            }

            Assets.Zenvadex.Modules.GalbevelUI2.Scripts.GalbevelUI2_Sidebar_Right.instance.InitForSceneLoaded();
            yield return null;
        }


        /// <summary>
        /// Queues the scene bundle at _abs_url unless it is already loaded or loading, so repeated
        /// calls do not download it twice.
        /// </summary>
        public void DownloadSceneBundle(string _scene_name, string _abs_url)
        {
            DataNotConfuser.LoadingState loadingstate = IsSceneBundleAvaible(_abs_url);
            if (loadingstate != DataNotConfuser.LoadingState.Loaded && loadingstate != DataNotConfuser.LoadingState.Loading)
            {
                mModelManager.AddSceneModel(_abs_url);
            }
        }


        /// <summary>
        /// Starts showing a saved design. It records the type and content and fills a missing
        /// outline or area with placeholder text. It then removes the old house, creates a new
        /// empty root and starts the load coroutine. Type 5 is the only type that skips the
        /// empty-house id request. house_id is set after resetAndRemoveHouse, which would otherwise
        /// null it.
        /// </summary>
        public void LoadScene(DataNotConfuser.HouseDesignContent _content, int _type, string _id)
        {
            mPreType = _type;
            mType = _type;
            m_HouseDesignContent = _content;
            m_HouseMessage = _content.housemessage;
            if (m_HouseMessage.outline == null)
            {
                m_HouseMessage.outline = "缺少这块的数据";
            }
            if (m_HouseMessage.area == null)
            {
                m_HouseMessage.area = "缺少这块的数据";
            }
            // Has to run before the new root is created, because it destroys the current
            // houseRoot.
            resetAndRemoveHouse();
            houseRoot = new GameObject("House Root");
            houseRoot.transform.SetParent(root.transform);
            StartCoroutine(loadFromHouseDesignDataThread(_content));
            house_id = _id;
            if (_type != 5)
            {
                StartCoroutine(APIConnection.instance.GetEmptyHouseId(this));
            }
            if (DesignSave.instance != null)
            {
                Debuger.LogError("RefreshHouseDesignStyle!!!");
                DesignSave.instance.RefreshHouseDesignStyle();
            }
            else
            {
                Debuger.LogError("DesignSave.instance is null!");
            }
        }
        /// <summary>
        /// Clears the current house, makes a new empty root and loads the VR scene from the bundle.
        /// Unlike LoadScene, it keeps no design content and raises no load events.
        /// </summary>
        public void LoadVRScene(DataNotConfuser.HouseMessage _message)
        {
            resetAndRemoveHouse();
            houseRoot = new GameObject("House Root");
            houseRoot.transform.SetParent(root.transform);

            StartCoroutine(LoadVRSceneThread(_message.asset_win, _message.win_name));
        }
        /// <summary>
        /// 载入场景包 _abs_url：全路径与Zip包 ; _scene_name:不包含后缀的文件名
        /// </summary>
        /// <param name="_abs_url"></param>
        /// <param name="_scene_name"></param>
        /// <returns></returns>
        IEnumerator LoadSceneThread(string _abs_url, string _scene_name)
        {
            // WWW 类实例 www 读取服务器端资源情况 传递指定的 URL 地址作为参数
            WWW www = WWW.LoadFromCacheOrDownload(_abs_url, 0);
            // 等待 www 将资源下载直至结束
            yield return www;
            // 如果在下载 www 时发生错误
            if (www.error != null)
            {
                // 输出指定的错误信息
                Debuger.LogError(www.error);
            }
            else
            {
                // 创建 AssetBundle 对象来存储 www 下载的资源
                AssetBundle sceneBundle = www.assetBundle;
                // Scene paths are full asset paths, such as "Assets/Scenes/Room.unity"; the first
                // one is reduced to "Room" for LoadSceneAsync.
                string[] t_paths = sceneBundle.GetAllScenePaths();
                // A bundle without a scene is released and ends the load like a download error.
                if (t_paths == null || t_paths.Length == 0)
                {
                    Debuger.LogError("遇到不能解析的场景，里面没有场景名称！");
                    sceneBundle.Unload(false);
                    www.Dispose();
                    yield break;
                }
                // Waits for the scene to finish loading before switching the UI and unloading the
                // bundle. Unload(false) keeps the objects already loaded from it.
                yield return SceneManager.LoadSceneAsync(System.IO.Path.GetFileNameWithoutExtension(t_paths[0]));
                //加载户型页面
                if (UIManager.instance != null)
                {
                    UIManager.instance.gotoDesign();
                }
                //卸载包
                sceneBundle.Unload(false);
                www.Dispose();

                yield return null;
            }
            // 结束该协同程序
            yield return null;
        }

        /// <summary>
        /// Loads the scene by the name it is given rather than from the bundle's path list, so
        /// _scene_name has to match a scene in the bundle. It also switches the view and the UI to
        /// VR.
        /// </summary>
        IEnumerator LoadVRSceneThread(string _abs_url, string _scene_name)
        {
            // WWW 类实例 www 读取服务器端资源情况 传递指定的 URL 地址作为参数
            WWW www = WWW.LoadFromCacheOrDownload(_abs_url, 0);
            // 等待 www 将资源下载直至结束
            yield return www;
            // 如果在下载 www 时发生错误
            if (www.error != null)
            {
                // 输出指定的错误信息
                Debuger.LogError(www.error);
            }
            else
            {
                // 创建 AssetBundle 对象来存储 www 下载的资源
                AssetBundle sceneBundle = www.assetBundle;

                //进入VR
                SViewManage.instance.SetView(SViewManage.view.VR);
                SceneManager.LoadScene(_scene_name);

                if (UIManager.instance != null)
                {
                    UIManager.instance.gotoVR();
                }
                www.Dispose();

                yield return null;
                //卸载包 once the next frame has loaded the scene from it
                sceneBundle.Unload(false);
            }

            // 结束该协同程序
            yield return null;
        }

        /// <summary>
        /// Joins the values with commas in dictionary order. For example, values "a" and "b" give
        /// "a,b"; a single value is returned alone; an empty or null dictionary gives an empty
        /// string.
        /// </summary>
        public string GetNewEffectIdsString()
        {
            if (m_EffectImage_Dict == null)
            {
                return string.Empty;
            }
            if (m_EffectImage_Dict.Count == 0)
            {
                return string.Empty;
            }
            string idsString = null;
            foreach (string id in m_EffectImage_Dict.Values)
            {
                if (idsString == null)
                {
                    idsString = id;
                }
                else
                {
                    idsString = idsString + ',' + id;
                }
            }
            return idsString;
        }

        /// <summary>
        /// Same joining as GetNewEffectIdsString, applied to the VR screenshot ids.
        /// </summary>
        public string GetNewVRImageIdsString()
        {
            if (m_VRImage_Dict == null)
            {
                return string.Empty;
            }
            if (m_VRImage_Dict.Count == 0)
            {
                return string.Empty;
            }
            string idsString = null;
            foreach (string id in m_VRImage_Dict.Values)
            {
                if (idsString == null)
                {
                    idsString = id;
                }
                else
                {
                    idsString = idsString + ',' + id;
                }
            }
            return idsString;
        }

        /// <summary>
        /// Splits the singleton's house style text on commas, so "x,y" gives ["x", "y"]; a null
        /// style gives an empty list.
        /// </summary>
        public List<string> GetHouseSelectedStyleList()
        {
            List<string> styleString = new List<string>();
            if (instance.m_HouseMessage.style != null)
            {
                styleString = new List<string>(instance.m_HouseMessage.style.Split(','));
            }
            return styleString;
        }

        /// <summary>
        /// 移除描述家具数据
        /// </summary>

        public void RemoveAllElements()
        {
            // Works on the singleton. It destroys every recorded furniture object and hides every
            // preset piece. Each key is removed from the dictionary before that key's objects are
            // destroyed.
            if (instance == null)
            {
                return;
            }
            int len_dict = instance.data_obj_list_dict.Count;
            if (len_dict != 0)
            {
                List<DataNotConfuser.UIData> obj_keys = new List<DataNotConfuser.UIData>(instance.data_obj_list_dict.Keys);
                for (int i = 0; i < len_dict; i++)
                {
                    List<GameObject> gameObject_list = instance.data_obj_list_dict[obj_keys[i]];
                    instance.data_obj_list_dict.Remove(obj_keys[i]);
                    int len_gameObject_list = gameObject_list.Count;
                    for (int k = 0; k < len_gameObject_list; k++)
                    {
                        GameObject tempObj = gameObject_list[0];
                        gameObject_list.Remove(tempObj);
                        // Objects already destroyed elsewhere compare equal to null in Unity and
                        // are skipped.
                        if (tempObj != null)
                        {
                            Destroy(tempObj);
                        }
                    }
                }
            }
            // Preset pieces are hidden rather than destroyed, so LoadPreProductData can show them
            // again by index.
            if (PreSceneManager.instance != null && PreSceneManager.instance.productList != null)
            {
                int presetFurnitureLen = PreSceneManager.instance.productList.Count;
                for (int j = 0; j < presetFurnitureLen; j++)
                {
                    if (PreSceneManager.instance.productList[j] != null)
                    {
                        PreSceneManager.instance.productList[j].SetActive(false);
                    }
                }
            }
        }
    }
}
