using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Sits on the garage's ScrollRect: while a swipe lasts the garage stops snapping, and at its end
/// the garage snaps to the section the swipe chose.
/// </summary>
public class GarageScrollControl : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    public GarageControl Garage;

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
        // A swipe shorter than half a section moves one section; a longer one lands where it stops.
        Garage.SelectedSubPanelNumber = Garage.GetCurrentSubPanelNumber(Mathf.Abs(distance) < Screen.width / 2f, direction);
    }
}
