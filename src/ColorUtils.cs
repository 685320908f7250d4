/*
 * Builds a random color from three channel values between 0.25 and 0.9, which rules out near-black
 * and near-white, and then assigns them to red, green and blue in one of six orders.
 */
using UnityEngine;

public static class ColorUtils
{
    public static Color RandomPleasing()
    {
        var bottom = Random.Range(0.25f, 0.9f);
        // Each value is drawn on the far side of the previous one: bottom 0.3 gives middle between
        // 0.3 and 0.9, and bottom 0.7 gives middle between 0.25 and 0.7.
        var middle = bottom < 0.5f ? Random.Range(bottom, 0.9f) : Random.Range(0.25f, bottom);
        var top = middle < 0.5f ? Random.Range(middle, 0.9f) : Random.Range(0.25f, middle);

        switch (Random.Range(0, 6))
        {
            case 0:
                return new Color(bottom, middle, top);
            case 1:
                return new Color(bottom, top, middle);
            case 2:
                return new Color(middle, bottom, top);
            case 3:
                return new Color(middle, top, bottom);
            case 4:
                return new Color(top, bottom, middle);
            case 5:
                return new Color(top, middle, bottom);
        }

        // Unreachable line
        return default(Color);
    }
}
