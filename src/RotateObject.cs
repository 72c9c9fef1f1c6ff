/*
 * Spins the object about Z by subtracting rotateSpeed degrees every frame, so the rate follows
 * frame rate: 0.3 at 60 fps is 18 degrees per second.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour
{
    public float rotateSpeed = 0.3f;

    public void Update()
    {
        gameObject.transform.localEulerAngles = new Vector3(0f, 0f, gameObject.transform.localEulerAngles.z - rotateSpeed);
    }
}
