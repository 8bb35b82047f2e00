/*
 * Caps the application's frame rate at 15 frames per second once this component starts.
 */
using UnityEngine;

public class TestFrameRate : MonoBehaviour {
	void Start( )
	{
		Application.targetFrameRate = 15 ;
	}
	void Update()
	{
	}
}
