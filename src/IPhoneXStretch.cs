/*
 * Its Start is empty, so the component has no effect by itself.
 */
using UnityEngine;

public class IPhoneXStretch : MonoBehaviour
{
    public void Start()
    {
    }
}
