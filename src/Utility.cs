using System.Text;
using UnityEngine;

public static class Utility
{
    /// <summary>
    /// Size of the object's renderer bounds, else of its box collider scaled by the object's scale.
    /// </summary>
    public static Vector3 GetObjectSizeInUnits(GameObject obj)
    {
        Renderer renderer = obj.GetComponent<Renderer>();
        if (renderer != null)
        {
            return renderer.bounds.size;
        }

        BoxCollider2D box = obj.GetComponent<BoxCollider2D>();
        if (box != null)
        {
            Vector3 scale = obj.transform.localScale;
            return new Vector3(box.size.x * Mathf.Abs(scale.x), box.size.y * Mathf.Abs(scale.y), 0f);
        }

        return Vector3.zero;
    }

    public static void SetPosX(this Transform t, float x)
    {
        t.position = new Vector3(x, t.position.y, t.position.z);
    }

    public static void SetPosY(this Transform t, float y)
    {
        t.position = new Vector3(t.position.x, y, t.position.z);
    }

    /// <summary>
    /// Insets a stretched rect from its parent's top and bottom edges.
    /// </summary>
    public static void SetRectTransform(RectTransform rt, float top, float bottom)
    {
        rt.offsetMax = new Vector2(rt.offsetMax.x, -top);
        rt.offsetMin = new Vector2(rt.offsetMin.x, bottom);
    }

    /// <summary>
    /// Stretches the rect over the whole of its parent.
    /// </summary>
    public static void SetFullRectTransform(RectTransform rt)
    {
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;
        rt.offsetMin = Vector2.zero;
        rt.offsetMax = Vector2.zero;
        rt.localScale = Vector3.one;
    }

    /// <summary>
    /// Breaks the text into lines of at most limit characters at the spaces between words; a word
    /// longer than the limit keeps a line of its own.
    /// </summary>
    public static string GetWrappedString(string text, int limit, bool toUpper)
    {
        StringBuilder wrapped = new StringBuilder();
        int lineLength = 0;

        foreach (string word in text.Split(' '))
        {
            if (lineLength > 0 && lineLength + 1 + word.Length > limit)
            {
                wrapped.Append('\n');
                lineLength = 0;
            }
            else if (lineLength > 0)
            {
                wrapped.Append(' ');
                lineLength++;
            }

            wrapped.Append(word);
            lineLength += word.Length;
        }

        return toUpper ? wrapped.ToString().ToUpper() : wrapped.ToString();
    }
}
