/*
 * Draws debug circles in the XY plane as line segments. It rotates a radius-length up vector about
 * the Z axis one step at a time and offsets each point by the origin.
 */
using UnityEngine;

public static class OwnDebug
{
    public static void DrawCircle(Vector3 origin, float radius, int resolution = 30)
    {
        DrawCircle(origin, radius, Color.white, resolution);
    }

    public static void DrawCircle(Vector3 origin, float radius, Color color, int resolution = 30)
    {
        var up = new Vector2(0, radius);
        // Degrees per segment in whole numbers, so 30 segments give 12 degrees each.
        var arcDegrees = 360 / resolution;
        for (int i = 0; i < resolution; i++)
        {
            Vector2 pointA = Quaternion.AngleAxis(i * arcDegrees, Vector3.forward) * up + origin;
            Vector2 pointB = Quaternion.AngleAxis((i + 1) * arcDegrees, Vector3.forward) * up + origin;
            Debug.DrawLine(pointA, pointB, color);
        }
    }
}
