/*
 * Dispatches the first-click event whenever a pointer is released over this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ReturnPictureIndex : MonoBehaviour,IPointerUpHandler {

    public void OnPointerUp(PointerEventData eventData)
    {
        Reg.EventDispatcher.DispatchEvent(AppEventType.WhereOrNotFirstClick);
    }
}
