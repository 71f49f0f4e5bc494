/*
 * Forwards a UI click to one object underneath. On click it raycasts all UI at the pointer and
 * runs the click handler on the first hit that is not the object that received the click.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class Raycast : MonoBehaviour, IPointerClickHandler
{

    public void OnPointerClick(PointerEventData eventData)
    {
        PassEvent<IPointerClickHandler>(eventData, ExecuteEvents.pointerClickHandler);
    }

    public void PassEvent<T>(PointerEventData data, ExecuteEvents.EventFunction<T> function)
        where T : IEventSystemHandler
    {
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(data, results);
        GameObject current = data.pointerCurrentRaycast.gameObject;
        int count = 0;
        for (int i = 0; i < results.Count; i++)
        {
            if (current != results[i].gameObject)
            {
                count++;
                ExecuteEvents.Execute(results[i].gameObject, data, function);
                // Stops after the first forwarded target, so at most one other object gets the
                // click, in EventSystem's sorted hit order.
                if (count == 1)
                    break;
            }
        }
    }
}
