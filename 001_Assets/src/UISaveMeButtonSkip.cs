/*
 * Turns a pointer click into a skip call on the assigned save-me window controller.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UISaveMeButtonSkip : MonoBehaviour, IPointerClickHandler {

    [SerializeField] private SaveMeWindowController saveMeWindowController;

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        // Clicks while the controller is missing or inactive do nothing.
        if (saveMeWindowController != null && saveMeWindowController.gameObject.activeInHierarchy)
        {
            saveMeWindowController.SkipSavaMe();
        }
    }
}
