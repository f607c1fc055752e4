/*
 * Locks drag input while the pointer is over this UI element by sending SetMouseLock to
 * allSystems, and unlocks it when the pointer leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputDisableComponent : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Transform allSystems;

    public void OnPointerEnter(PointerEventData eventData)
    {
        allSystems.SendMessage("SetMouseLock",true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        allSystems.SendMessage("SetMouseLock",false);
    }
}
