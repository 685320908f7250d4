/*
 * Reads only the first touch: whether any touch exists, whether it began or ended this frame, and
 * its position scaled to the screen. With no touch, the flags are false and positions are zero.
 */
using UnityEngine;

public static class OwnInput
{
    public static bool IsTouching
    {
        get
        {
            return Input.touchCount > 0;
        }
    }

    public static bool JustTouched
    {
        get
        {
            return IsTouching ? Input.GetTouch(0).phase == TouchPhase.Began : false;
        }
    }

    public static bool JustReleased
    {
        get
        {
            return IsTouching ? Input.GetTouch(0).phase == TouchPhase.Ended : false;
        }
    }

    public static Vector2 Position
    {
        get
        {
            // Both axes are divided by screen width, so x runs from 0 to 1 while y keeps the
            // screen's aspect ratio.
            return (IsTouching ? Input.GetTouch(0).position : Vector2.zero) / Screen.width;
        }
    }

    public static Vector2 ViewportPosition
    {
        get
        {
            var position = IsTouching ? Input.GetTouch(0).position : Vector2.zero;
            position.x /= Screen.width;
            position.y /= Screen.height;
            return position;
        }
    }
}
