/*
 * On start it logs a message and calls test3, which has an empty body. test2 builds two records
 * and logs the LitJson serialization of their list.
 */
using UnityEngine;
using ElraNix;
using System.Collections.Generic;

public class TestJson2 : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        Debuger.Log("Start: TestJson3!");
        test3();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void test3()
    {

       
    }

    /// <summary>
    /// Vector3.ToString() gives text such as "(1.0, 1.0, 1.0)", so the JSON holds these strings
    /// rather than numeric arrays.
    /// </summary>
    void test2()
    {
        GameObjectInstance2 _GameObjectInstance = new GameObjectInstance2();
        _GameObjectInstance.name = "name";
        _GameObjectInstance.position = new Vector3(0, 0, 0).ToString();
        _GameObjectInstance.rotation = new Vector3(1, 1, 1).ToString();
        _GameObjectInstance.scale = new Vector3(2, 2, 2).ToString();

        GameObjectInstance2 _GameObjectInstance2 = new GameObjectInstance2();
        _GameObjectInstance2.name = "name2";
        _GameObjectInstance2.position = new Vector3(0, 0, 0).ToString();
        _GameObjectInstance2.rotation = new Vector3(1, 1, 1).ToString();
        _GameObjectInstance2.scale = new Vector3(2, 2, 2).ToString();

        List<GameObjectInstance2> tempList = new List<GameObjectInstance2>();
        tempList.Add(_GameObjectInstance);
        tempList.Add(_GameObjectInstance2);
        string str = LitJson.JsonMapper.ToJson(tempList);
        Debuger.Log("instance json: " + str);
    }

    /// <summary>
    /// Has only public string fields, so LitJson serializes it by reflection, with each transform
    /// part kept as text.
    /// </summary>
    public class GameObjectInstance2
    {
        public string name;
        public string position;
        public string rotation;
        public string scale;
    }
}
