using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Gathers the [DevGUICallBack] methods of the registered DevMonoBehaviours into debug windows, one
/// window per label; methods with the same label share a window.
/// </summary>
public class DevManager : DevSingleton<DevManager>
{
    public List<DevWindowTask> windowTasks = new List<DevWindowTask>();

    private int _nextWindowID;

    public void Register(DevMonoBehaviour target)
    {
        var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        foreach (var method in target.GetType().GetMethods(flags))
        {
            var attribute = method.GetCustomAttribute<DevGUICallBack>(true);
            if (attribute == null) continue;

            // An empty label falls back to the class name.
            string label = string.IsNullOrEmpty(attribute.Label) ? target.GetType().Name : attribute.Label;
            var task = new DevDrawTask(target, label, method);

            var window = windowTasks.Find(w => w.label == label);
            if (window != null)
            {
                window.drawTask.Add(task);
            }
            else
            {
                var position = new Rect(attribute.left, attribute.top, attribute.width, attribute.height);
                windowTasks.Add(new DevWindowTask(_nextWindowID++, position, task, attribute.visible));
            }
        }
    }

    public void UnRegister(DevMonoBehaviour target)
    {
        // Windows left without a task are dropped.
        for (int i = windowTasks.Count - 1; i >= 0; --i)
        {
            windowTasks[i].drawTask.RemoveAll(task => object.ReferenceEquals(task.target, target));
            if (windowTasks[i].IsEmpty)
            {
                windowTasks.RemoveAt(i);
            }
        }
    }
}
