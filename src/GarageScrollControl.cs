using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Sits on the garage's ScrollRect: while a swipe lasts the garage stops snapping, and at its end
/// the garage snaps to the section the swipe chose.
/// </summary>
public class GarageScrollControl : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    public GarageControl Garage;
    [Tooltip("A swipe shorter than this (pixels) moves one section")]
    public float SmallSwipeDistance = 200;

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!Garage.disableScrolling)
        {
            Garage.dragging = true;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!Garage.dragging)
        {
            return;
        }
        Garage.dragging = false;
        float distance = eventData.position.x - eventData.pressPosition.x;
        int direction = distance < 0 ? 1 : -1;
        Garage.SelectedSubPanelNumber = Garage.GetCurrentSubPanelNumber(Mathf.Abs(distance) < SmallSwipeDistance, direction);
    }
}
