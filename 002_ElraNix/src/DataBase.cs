/*
 * MonoBehaviour with empty Start and Update; it holds no state and does no work.
 */
using iBoxDB.LocalServer;
using UnityEngine;

public class DataBase : MonoBehaviour {
    void Start () {
	}

	void Update () {

    }

   
}
