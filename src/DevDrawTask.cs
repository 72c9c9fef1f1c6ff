/*
 * Holds a label and a reflected method bound to a target object, and calls that method with no
 * arguments during a GUI pass.
 */
using System;
using UnityEngine;
using System.Reflection;

public class DevDrawTask
{
    public string label;
    public object target;
    MethodInfo callback;

    public DevDrawTask(object _target, string _label, MethodInfo _callback)
    {
        target = _target;
        label = _label;
        callback = _callback;
    }

    public void OnGUI()
    {
        try
        {
            // A null target, or a call that throws ArgumentException, draws a label naming the
            // method in place of its output.
            if (!object.ReferenceEquals(null, target))
            {
                callback.Invoke(target, null);
            }
            else
            {
                GUILayout.Label("DrawTask [" + callback.Name + "] target null.");
            }
        }
        catch (System.ArgumentException)
        {
            GUILayout.Label("DrawTask [" + callback.Name + "] exception.");
        }
    }
}
