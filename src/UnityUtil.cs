/*
 * Small helpers: set a graphic's alpha, drop or add a zero z on vectors, and instantiate a prefab
 * by path with a fallback path.
 */
using UnityEngine;
using UnityEngine.UI;

public static class UnityUtil
{
    public static void SetAlpha(this Graphic graphic, float alpha)
    {
        // Color is a struct, so it is copied, changed and assigned back.
        Color color = graphic.color;
        color.a = alpha;
        graphic.color = color;
    }

    public static Vector2 V3ToV2(this Vector3 v)
    {
        return new Vector2(v.x, v.y);
    }

    /// <summary>
    /// Unlike V3ToV2 this is not an extension method.
    /// </summary>
    public static Vector3 V2ToV3(Vector2 v)
    {
        return new Vector3(v.x, v.y, 0);
    }

    /// <summary>Instantiates the prefab at path, or the one at fallbackPath when path holds none.</summary>
    public static T Instantiate<T>(string path, string fallbackPath) where T : Object
    {
        T prefab = Resources.Load<T>(path);
        if (prefab == null)
            prefab = Resources.Load<T>(fallbackPath);
        return Object.Instantiate(prefab);
    }
}
