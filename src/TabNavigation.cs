/*
 * On Tab, moves the UI selection from the selected element to the Selectable below it, and does
 * nothing when no Selectable is selected or none lies below.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TabNavigation : MonoBehaviour {
    private EventSystem system;

    void Start() {
        system = EventSystem.current;
    }

    public void Update() {
        if (Input.GetKeyDown(KeyCode.Tab)) {
            if (system.currentSelectedGameObject == null)
                return;
            Selectable current = system.currentSelectedGameObject.GetComponent<Selectable>();
            if (current == null)
                return;
            Selectable selectable = current.FindSelectableOnDown();
            if (selectable != null){
                InputField inputField = selectable.GetComponent<InputField>();
                // An InputField target receives a synthesized pointer click before it is made the
                // selected object.
                if (inputField != null)
                    inputField.OnPointerClick(new PointerEventData(system));
                system.SetSelectedGameObject(selectable.gameObject, new BaseEventData(system));
            }
        }
    }
}
