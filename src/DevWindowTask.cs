/*
 * Describes one GUI window that holds a list of draw tasks, takes its label from the first task,
 * and raises OnShow when its visibility changes. UpdateGUI acts only for its own window ID while
 * visible: it runs every task inside a scroll view, then lets the whole window be dragged.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class DevWindowTask
{
    public int windowID { get; private set; }
    public string label { get; private set; }
    public Rect defaultPos;
    public Rect position;
    public bool allowDrag = true;
    private bool _visible;

    public event Action<bool> OnShow;

    public bool visible
    {
        get { return _visible; }
        set
        {
            // OnShow fires only on an actual change, so assigning the current value raises
            // nothing.
            bool changed = !(_visible == value);
            _visible = value;
            if (changed && OnShow != null) OnShow(_visible);
        }
    }

    public bool autoFullScreen;

    private Vector2 scrollPos = Vector2.zero;
    public List<DevDrawTask> drawTask = new List<DevDrawTask>();

    public DevWindowTask(int _windowID, Rect _defaultPos, DevDrawTask _firstTask, bool _visible = false)
    {
        windowID = _windowID;
        label = _firstTask.label;
        position = defaultPos = _defaultPos;
        // No handler can be attached yet inside the constructor, so this assignment raises
        // nothing.
        visible = _visible;

        // On the new, empty list the reverse, add, reverse steps leave the first task as the only
        // entry.
        drawTask.Reverse();
        drawTask.Add(_firstTask);
        drawTask.Reverse();

        scrollPos = Vector2.zero;
    }

    public void UpdateGUI(int _id)
    {
        if (_id != windowID || !visible) return;

        scrollPos = GUILayout.BeginScrollView(scrollPos);
        DrawAllTasks();
        GUILayout.EndScrollView();

        if (allowDrag)
        {
            // The drag area covers the window's full width and height, measured from its own
            // top-left corner.
            GUI.DragWindow(new Rect(0, 0, position.width, position.height));
        }
    }

    void DrawAllTasks()
    {
        // Walking backwards lets a task with a null target be removed without skipping the next
        // entry, and it makes tasks draw from last to first.
        for (int i = drawTask.Count - 1; i >= 0; --i)
        {
            if (object.ReferenceEquals(null, drawTask[i].target))
            {
                Debug.LogWarning("something is wrong, target not exist.");
                drawTask.RemoveAt(i);
                continue;
            }

            drawTask[i].OnGUI();
        }
    }

    public bool IsEmpty
    {
        get
        {
            return drawTask.Count == 0;
        }
    }
}
