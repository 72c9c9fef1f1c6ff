/*
 * Base component that registers with DevManager.Instance when enabled and unregisters when
 * disabled, and exposes an empty virtual HandleDebugGUI tagged with DevGUICallBack.
 */
using UnityEngine;

public class DevMonoBehaviour : MonoBehaviour
{
    public virtual void OnEnable()
    {
        Register();
    }

    public virtual void OnDisable()
    {
        UnRegister();
    }

    public void Register()
    {
        // Registration is skipped when the manager instance is null.
        if (!object.ReferenceEquals(null, DevManager.Instance))
        {
            DevManager.Instance.Register(this);
        }
    }

    public void UnRegister()
    {
        if (!object.ReferenceEquals(null, DevManager.Instance))
        {
            DevManager.Instance.UnRegister(this);
        }
    }

    [DevGUICallBack()]
    public virtual void HandleDebugGUI()
    {

    }
}
