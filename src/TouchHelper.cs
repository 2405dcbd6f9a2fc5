/*
 * Reports whether the position in Input.mousePosition hits any UI element, raycasting through the
 * current EventSystem into one shared result list that is cleared on each call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchHelper
{
    private static List<RaycastResult> results = new List<RaycastResult>();

    public static bool IsPointerOverUIObject()
    {
        results.Clear();
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        EventSystem.current.RaycastAll(eventData, results);
        return results.Count > 0;
    }
}
