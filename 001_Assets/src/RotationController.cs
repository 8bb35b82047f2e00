using UnityEngine;

/// <summary>
/// This class allow to control the rotation speed by code.
/// Use `speedX`, `speedY` and `speedZ` fields to change
/// rotation speed with editor.
/// </summary>
public class RotationController : MonoBehaviour
{
    /// <summary>
    /// Link to Transform component of the gameobject
    /// </summary>
    Transform tr;

    /// <summary>
    /// Rotation speed around x axis
    /// </summary>
    public float speedX = 20f;
    /// <summary>
    /// Rotation speed around y axis
    /// </summary>
    public float speedY = 30f;

    /// <summary>
    /// Rotation speed around z axis
    /// </summary>
    public float speedZ = 40f;

    /// <summary>
    /// Method Awake is called on the object after all its components has been created and added to it.
    /// Here we store the link to the Transform component.
    /// </summary>
    void Awake ()
    {
        // Cached once so Update does no component lookup each frame.
        tr = GetComponent<Transform>();
    }

    /// <summary>
    /// Method Update that rotate object slowly to show motion highlighting. 
    /// </summary>
    void Update ()
    {
        // Speeds are degrees per second; scaling by Time.deltaTime keeps turning frame-rate
        // independent. At 60 fps, speedY 30 turns the object 0.5 degrees per frame.
        tr.Rotate (speedX * Time.deltaTime, speedY * Time.deltaTime, speedZ * Time.deltaTime);
    }
}
