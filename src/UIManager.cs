using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the open canvases in order: the last set to front is drawn above the others.
/// </summary>
public static class UIManager
{
    private static readonly List<Canvas> openCanvases = new List<Canvas>();

    public static void SetToFront(Canvas canvas)
    {
        openCanvases.RemoveAll(open => open == null || open == canvas);
        foreach (Canvas open in openCanvases)
            if (canvas.sortingOrder <= open.sortingOrder)
                canvas.sortingOrder = open.sortingOrder + 1;
        openCanvases.Add(canvas);
    }

    public static void Remove(Canvas canvas)
    {
        openCanvases.Remove(canvas);
    }
}
