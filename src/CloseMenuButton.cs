using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CloseMenuButton : MonoBehaviour {

    GameObject prevFocusObject;

    /// <summary>
    /// Saves the focused menu to restore it when this one closes.
    /// </summary>
    private void OnEnable() {
        prevFocusObject = GlobalVariables.instance.androidFocusMenu;
        GlobalVariables.instance.androidFocusMenu = gameObject;
    }

    void Update () {
        // The back key only acts on Android and only for the menu that holds focus.
        if (Input.GetKeyDown(KeyCode.Escape) && Application.platform == RuntimePlatform.Android) {
            if (GlobalVariables.instance.androidFocusMenu == gameObject) {
                GetComponent<Button>().onClick.Invoke();
                // Focus is restored at the end of the frame, by the holder as the click may have
                // hidden this menu, so another back handler in the same frame still sees this
                // menu as focused.
                GlobalVariables.instance.androidFocusMenu = gameObject;
                GlobalVariables.instance.StartCoroutine(ResetFocus());
            }
        }
	}

    private void OnDisable() {
        GlobalVariables.instance.androidFocusMenu = prevFocusObject;        
    }

    IEnumerator ResetFocus() {
        yield return new WaitForEndOfFrame();
        GlobalVariables.instance.androidFocusMenu = prevFocusObject;
    }
}
