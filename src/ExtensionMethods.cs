/*
 * Extension helpers that set or shift one axis of a Transform's world position or of a Vector3,
 * replace a colour's alpha, build an opaque colour from six hex digits, and map a world point to
 * coordinates centred on a canvas.
 */
using DG.Tweening;
using UnityEngine;

public static class ExtensionMethods
{
    public enum Axis { x, y, z };


    #region Transform Methods

    /// <summary>
    /// Position is reset in world space, rotation and scale in local space.
    /// </summary>
    public static void ResetTransformation(this Transform trans)
    {
        trans.position = Vector3.zero;
        trans.localRotation = Quaternion.identity;
        trans.localScale = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// Without add the axis value is replaced; with add it is an offset, e.g. x 2 and value 3 give
    /// 5. Any axis other than x or y sets z.
    /// </summary>
    public static void SetPositionAxis(this Transform trans, Axis axis, float value, bool add = false)
    {
        float target = value;
        if (axis == Axis.x)
        {
            if (add) target += trans.position.x;
            trans.position = new Vector3(target, trans.position.y, trans.position.z);
        }
        else if (axis == Axis.y)
        {
            if (add) target += trans.position.y;
            trans.position = new Vector3(trans.position.x, target, trans.position.z);
        }
        else
        {
            if (add) target += trans.position.z;
            trans.position = new Vector3(trans.position.x, trans.position.y, target);
        }
    }

    /// <summary>
    /// Works on a copy, since Vector3 is a struct, so callers must use the returned vector.
    /// </summary>
    public static Vector3 SetPositionAxis(this Vector3 position, Axis axis, float value, bool add = false)
    {
        float target = value;
        if (axis == Axis.x)
        {
            if (add) target += position.x;
            position = new Vector3(target, position.y, position.z);
        }
        else if (axis == Axis.y)
        {
            if (add) target += position.y;
            position = new Vector3(position.x, target, position.z);
        }
        else
        {
            if (add) target += position.z;
            position = new Vector3(position.x, position.y, target);
        }

        return position;
    }
    #endregion


    #region Color Methods

    /// <summary>
    /// Allow to Change Alpha channel in RGB color
    /// </summary>
    public static Color SetAlpha(this Color color, float alpha)
    {
        // The receiver is a copy, so the caller's colour is unchanged.
        color = new Color(color.r, color.g, color.b, alpha);
        return color;
    }

    /// <summary>
    /// Allow to convert hex color to RGB
    /// </summary>
    public static Color HexToRGB(this Color color, string hex)
    {
        // The receiver's value is ignored. hex must start with the red pair and hold at least six
        // hex digits, e.g. "FF8000" gives (255, 128, 0) at full alpha; a leading # makes
        // byte.Parse throw.
        byte br = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte bg = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte bb = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        color = new Color32(br, bg, bb, 255);
        return color;
    }

    #endregion



    #region Position Methods
    public static Vector2 WorldToCanvas(this Canvas canvas, Vector3 world_position, Camera camera = null)
    {
        if (camera == null) camera = Camera.main;

        Vector3 viewportPosition = camera.WorldToViewportPoint(world_position);
        RectTransform canvas_rect = canvas.GetComponent<RectTransform>();

        // Viewport 0..1 is scaled by the canvas size and shifted by half, so the view centre maps
        // to (0, 0); e.g. viewport x 0.75 on an 800-wide canvas gives 200.
        return new Vector2((viewportPosition.x * canvas_rect.sizeDelta.x) - (canvas_rect.sizeDelta.x * 0.5f),
                   (viewportPosition.y * canvas_rect.sizeDelta.y) - (canvas_rect.sizeDelta.y * 0.5f));
    }

    #endregion
}
