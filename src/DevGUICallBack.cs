/*
 * Attribute limited to methods, carrying a label plus width, height, top, left and visibility
 * values that default to empty, zero or false.
 */
using System;

[AttributeUsage(AttributeTargets.Method)]
public class DevGUICallBack : Attribute
{
    public string Label = string.Empty;

    public float width;
    public float height;
    public float top;
    public float left;
    public bool visible;

    public DevGUICallBack(string label = "", float width = 0, float height = 0, float top = 0, float left = 0,
        bool visible = false)
    {
        this.Label = label;
        this.width = width;
        this.height = height;
        this.top = top;
        this.left = left;
        this.visible = visible;
    }
}
