/*
 * Static green, blue and grey outline colours, built from 8-bit RGBA values and fully opaque.
 */
using UnityEngine;

public class OutlineColor
{
    public OutlineColor()
    { }
    
    public static Color GreenOutline = new Color32(18, 96, 22, 255);
    public static Color BlueOutline = new Color32(19, 108, 188, 255);
    public static Color GreyOutline = new Color32(76, 65, 63, 255);

}
