/*
 * Turns the object with the mouse while the right button is held, on both axes, yaw only or pitch
 * only as chosen by axes. Pitch is accumulated in rotationY and clamped to the minimum and maximum
 * Y limits. A Rigidbody on the object has its rotation frozen so physics cannot turn it.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Look")]
public class SMouseLook : MonoBehaviour
{
    public enum RotationAxes
    {
        MouseXAndY = 0,
        MouseX = 1,
        MouseY = 2
    }

    public RotationAxes axes;
    public float sensitivityX;
    public float sensitivityY;

    public float minimumX;
    public float maximumX;

    public float minimumY;
    public float maximumY;

    float rotationY;

    void Update()
    {
        if (Input.GetKey(KeyCode.Mouse1))
        {
            if (axes == RotationAxes.MouseXAndY)
            {
                float rotationX = transform.localEulerAngles.y + Input.GetAxis("Mouse X") * sensitivityX;

                // Pitch is clamped after each step, e.g. sensitivity 2 and a Mouse Y of 3 add 6
                // degrees; it is negated below because a positive X Euler angle tilts the view
                // downward.
                rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
                rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

                transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
            }
            else if (axes == RotationAxes.MouseX)
            {
                transform.Rotate(0, Input.GetAxis("Mouse X") * sensitivityX, 0);
            }
            else
            {
                rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
                rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

                // Keeps the current yaw and zeroes the roll.
                transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0);
            }
        }
    }

    void Start()
    {
        // Make the rigid body not change rotation
        if (GetComponent<Rigidbody>())
            GetComponent<Rigidbody>().freezeRotation = true;
    }
}
