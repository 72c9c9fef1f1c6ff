/*
 * Static display helpers that turn seconds, floats and ints into short text and compute an
 * aspect-preserving sprite size. The duration formatters go through TimeSpan built from whole
 * seconds; the others are plain arithmetic, and nothing here keeps state between calls.
 */
using System;
using UnityEngine;

public static class Converters {
    public static string UnitTimerText(long value, bool showSecond = false, int unitCount = 1) {
        // Zero is handled first because the seconds branch writes nothing for zero seconds, so
        // with showSecond the result would be empty instead of "0s".
        if (value == 0)
        {
            if (!showSecond)
                return "<1m";
            return "0s";
        }
        
        TimeSpan ts = TimeSpan.FromSeconds(Convert.ToDouble(value));
        
        string text = String.Empty;

        int decreasingUnitCount = unitCount;
        bool nonZeroUnit = false;
        
        // Units go from days down to seconds, each written only if non-zero, until unitCount are
        // used; once a unit is written, the next zero unit ends the text. Example 90061 s with
        // unitCount 2: "1d " then "1h", and the minutes step returns "1d 1h".
        if (decreasingUnitCount > 0 && ts.TotalDays >= 1)
        {
            text += string.Format("{0}d", (int)ts.TotalDays);
            if (decreasingUnitCount > 1)
                text += " ";
            decreasingUnitCount--;
            nonZeroUnit = true;
        }

        if (decreasingUnitCount > 0 && ts.Hours > 0)
        {
            text += String.Format("{0}h", ts.Hours);
            if (decreasingUnitCount > 1)
                text += " ";
            decreasingUnitCount--;
            nonZeroUnit = true;
        } else if (nonZeroUnit)
            return text;
        
        if (decreasingUnitCount > 0 && ts.Minutes > 0)
        {
            text += String.Format("{0}m", ts.Minutes);
            if (decreasingUnitCount > 1)
                text += " ";
            decreasingUnitCount--;
            nonZeroUnit = true;
        } else if (nonZeroUnit)
            return text;

        // Here 30 s gives "<1m", or "30s" with showSecond; with showSecond, a zero seconds part
        // adds nothing.
        if (decreasingUnitCount > 0)
        {
            decreasingUnitCount--;
            if (!showSecond)
                text += "<1m";
            else
            {
                if (ts.Seconds > 0)
                    text += String.Format("{0}s", ts.Seconds);
            }
        }
        
        return text;
    }

    public static string TimerText(int value) {
        TimeSpan ts = TimeSpan.FromSeconds(Convert.ToDouble(value));
        // TotalHours, so one day or more counts its days as hours.
        if (ts.TotalHours >= 1) {
            // TotalHours keeps counting past a day, so 3605 s gives "1:00:05" and 90000 s gives
            // "25:00:00"; under an hour the result is zero-padded mm:ss, e.g. 75 gives "01:15".
            return String.Format("{0:0}:{1:00}:{2:00}", (int)ts.TotalHours, ts.Minutes, ts.Seconds);
        }
        else {
            return String.Format("{0:00}:{1:00}", ts.Minutes, ts.Seconds);
        }
    }

    public static string FloatText(float value) {
        // Math.Round on decimal rounds halves to even, so 2.25 becomes 2.2, while 3.96 becomes 4.0
        // and prints as "4".
        decimal decimalValue = Math.Round((decimal)value, 1);
        if (decimalValue % 1 == 0) {
            return string.Format("{0:0}", decimalValue);
        }
        else {
            return string.Format("{0:0.0}", decimalValue);
        }
    }

    /// <summary>
    /// Truncates rather than rounds: 123456 gives "123K", 99999999 gives "99999K" and 150000000
    /// gives "150M".
    /// </summary>
    public static string ShortenNumberText(this int value) {
        if (value >= 100000000) {
            return (value / 1000000).ToString() + "M";
        }
        if (value >= 100000) {
            return (value / 1000).ToString() + "K";
        }
        return value.ToString();
    }

    public static Vector2 GetSpriteResize(Sprite sprite, float maxWidth, float maxHeight) {
        // A null sprite gets the whole box.
        if (sprite == null) {
            return new Vector2(maxWidth, maxHeight);
        }

        Vector2 newSize = Vector2.zero;
        
        if (sprite.textureRect.width >= sprite.textureRect.height) {
            // if width >= height, width ratio keep 100%, height ratio = height/ width
            newSize.x = maxWidth;
            // A 200×100 rect in a 50×50 box gives 50×25; a 100×200 rect gives 25×50.
            newSize.y = maxHeight * sprite.textureRect.height / sprite.textureRect.width;
        }
        else {
            newSize.x = maxWidth * sprite.textureRect.width / sprite.textureRect.height;
            newSize.y = maxHeight;
        }
        return newSize;
    }
}
