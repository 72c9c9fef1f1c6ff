/*
 * Rotates a Texture2D's pixels in place by a quarter turn either way or by a half turn, swapping
 * width and height for quarter turns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public static class Texture2DExtensions
{
    public enum Rotation { Left, Right, HalfCircle }
    public static void Rotate(this Texture2D texture, Rotation rotation)
    {
        var originalPixels = texture.GetPixels32();
        IEnumerable<Color32> targetPixels;

        if (rotation == Rotation.HalfCircle)
        {
            targetPixels = originalPixels.Reverse();
        }
        else
        {
            // Row start offsets run from the top row down, and column c reads each of them plus c,
            // so column c becomes new row c. For a 2-wide, 3-tall texture the offsets are 4, 2, 0,
            // giving 4, 2, 0 then 5, 3, 1.
            var rowIndices = Enumerable.Range(0, texture.height).Select(i => i * texture.width).Reverse().ToArray();
            targetPixels = Enumerable.Repeat(rowIndices, texture.width)
                                    .SelectMany((frpi, rowIndex) => frpi.Select(i => originalPixels[i + rowIndex]));
            if (rotation == Rotation.Right)
            {
                // Reversing the left result adds a half turn, which yields a clockwise quarter
                // turn.
                targetPixels = targetPixels.Reverse();
            }
        }

        var pixels = targetPixels.ToArray();
        if (rotation != Rotation.HalfCircle)
            texture.Resize(texture.height, texture.width);
        texture.SetPixels32(pixels);
        texture.Apply();
    }
}
