using UnityEngine;

/// <summary>
/// Marker component; FreeLayout_Grid positions every object that carries it.
/// </summary>
public class FreeLayout_Child : MonoBehaviour {
	// Use this for initialization
	void Start () 
	{
	
	}
	// Update is called once per frame
	void Update () 
	{
	
	}
}
