/*
 * Static helpers for UI and storage: hex text for a colour, a path under Unity's persistent data
 * folder, a stepped random long, and Base64 round-tripping of UTF-8 text.
 */
using UnityEngine;
using System;
using System.Text;

public class CommonUIFunction {
	public CommonUIFunction() { }
    /// <summary>
    /// Alpha is dropped, so (255, 128, 0, any) gives "ff8000": six lowercase hex digits with no
    /// leading '#'.
    /// </summary>
    public static string ColorToHex(Color32 color) {
        return 
            color.r.ToString("x2") +
            color.g.ToString("x2") +
            color.b.ToString("x2");
    }

    public static string GetFilePath(string fileName) {
        string path = string.Format("{0}/{1}", Application.persistentDataPath, fileName);
        return path;
    }

    /// <summary>
    /// Picks one of 101 evenly spaced values; integer division truncates the step, so min 0 and max
    /// 250 give a step of 2 and a top value of 200.
    /// </summary>
    public static long RandomRange(long min, long max)
    {
        long interval = (max - min)/100;
        return min + interval*UnityEngine.Random.Range(0, 101);
    }

    public static string EncodeString(string text) {
        byte[] raw = System.Text.Encoding.UTF8.GetBytes(text);
        return System.Convert.ToBase64String(raw);
    }

    public static string DecodeString(string text) {
        byte[] raw = System.Convert.FromBase64String(text);
        return System.Text.Encoding.UTF8.GetString(raw);
    }
}
