using UnityEngine;

/// <summary>
/// This controller demonstrates and smooth motion along one of the three axes.
/// We are using amplitude parameter to move object within given limits, keeping
/// sinusoidal character of the motion.
///
/// No special action required from the user
/// </summary>
public class WallMovementController : MonoBehaviour
{
    /// <summary>
    /// Can wall object move along x axis?
    /// </summary>
    public bool moveX = false;
    /// <summary>
    /// Can wall object move along y axis?
    /// </summary>
    public bool moveY = false;
    /// <summary>
    /// Can wall object move along z axis?
    /// </summary>
    public bool moveZ = false;

    /// <summary>
    /// Helper counter of animation step.
    /// </summary>
    float counter;

    /// <summary>
    /// Amount of wall move along each of three axes.
    /// </summary>
    public Vector3 amplitude = Vector3.one;

    /// <summary>
    /// Link to Transform component of the gameobject
    /// </summary>
    Transform tr;

    /// <summary>
    /// Initial position of the object.
    /// </summary>
    Vector3 initialOffsets;

    /// <summary>
    /// Method Awake is called on the object after all its components has been created and added to it.
    /// </summary>
    void Awake ()
    {
        tr = GetComponent<Transform>();
        // The world position at Awake is the centre of the motion; any later move by other code is
        // overwritten each frame.
        initialOffsets = tr.position;
        counter = 0f;
    }

    /// <summary>
    /// Method Update that move object along chosen axes.
    /// </summary>
    void Update ()
    {
        // 1.2 radians per second, so one full swing takes 2π / 1.2 ≈ 5.24 seconds.
        counter += Time.deltaTime * 1.2f;
        // Every enabled axis stays within initial ± amplitude and all share one phase; disabled
        // axes hold their initial value.
        Vector3 proposalPosition = new Vector3(
            (moveX) ? initialOffsets.x + amplitude.x * Mathf.Sin(counter) : initialOffsets.x,
            (moveY) ? initialOffsets.y + amplitude.y * Mathf.Sin(counter) : initialOffsets.y,
            (moveZ) ? initialOffsets.z + amplitude.z * Mathf.Sin(counter) : initialOffsets.z);

        tr.position = proposalPosition;
    }
}
