using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small helpers for UI elements.
/// </summary>
public static class UIUtil
{
    public static void SetInteractability(Button button, bool value)
    {
        button.interactable = value;
    }

    public static void SetDefaultScale(RectTransform rect)
    {
        rect.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }

    public static void SetPivotAndAnhors(RectTransform rect, Vector2 pivot, Vector2 min, Vector2 max)
    {
        rect.pivot = pivot;
        rect.anchorMin = min;
        rect.anchorMax = max;
    }
}
