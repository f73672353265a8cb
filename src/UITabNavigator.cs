/*
 * Moves UI focus with Tab as in a form: Tab steps to the selectable below the current one and
 * Shift+Tab to the one above, using Unity's navigation lookups. When no neighbour exists, focus
 * jumps to the first entry of Selectable.allSelectables.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UITabNavigator : MonoBehaviour {
	EventSystem system;
	// Use this for initialization
	void Start () {
		system = EventSystem.current;
	}

	// Update is called once per frame
	void Update () {
		// Acts only when the focused object has a Selectable. The EventSystem is cached in Start,
		// so one must exist by then.
		if (Input.GetKeyDown (KeyCode.Tab) && system.currentSelectedGameObject != null && system.currentSelectedGameObject.GetComponent<Selectable> () != null) {
			Selectable next = null;
			if (Input.GetKey (KeyCode.LeftShift) || Input.GetKey (KeyCode.RightShift)) {
				next = system.currentSelectedGameObject.GetComponent<Selectable> ().FindSelectableOnUp ();
			} else {
				next = system.currentSelectedGameObject.GetComponent<Selectable> ().FindSelectableOnDown ();
			}
			if (next != null) {
				InputField inputfield = next.GetComponent<InputField> ();
				// An input field also gets a synthesized click so its text caret appears.
				if (inputfield != null)
					inputfield.OnPointerClick (new PointerEventData (system));  //if it's an input field, also set the text caret

				system.SetSelectedGameObject (next.gameObject);
			} else {
				// Wraps around to index 0 of the list of active selectables.
				next = UnityEngine.UI.Selectable.allSelectables [0];

				system.SetSelectedGameObject (next.gameObject);
			}
		}
	}
}
