/*
 * A gear button that toggles the options menu. Opening swaps in the resume sprite, shows a
 * full-screen blocker and the menu, hides the grid arrows and the listed objects, and takes
 * Android back focus; closing undoes each step and restores the earlier focus. On Android, the
 * back key presses this button while it holds focus.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GearButton : MonoBehaviour {
    [SerializeField]
    private GameObject optionsMenu;
    public static GearButton instance;
    [SerializeField]
    private GameObject backgroundBlockerPrefab;
    GridSystem gridSystem;
    [SerializeField]
    private Sprite resumeButtonSprite;
    Sprite startingSprite;
    Image image;
    bool optionsOpen;
    [SerializeField]
    private List<GameObject> gameObjectsToHide;
    GameObject prevFocusObject;

    void Start () {
        // The instance that starts last holds the static reference.
        instance = this;
        image = GetComponent<Image>();
        startingSprite = image.sprite;
        Vector3 camPos = Camera.main.transform.position;
        camPos.z = 10;
        // The prefab field is replaced by the spawned clone, which follows the camera at z 10 and
        // is scaled up to cover the view.
        backgroundBlockerPrefab = Instantiate(backgroundBlockerPrefab, camPos, Quaternion.identity);
        backgroundBlockerPrefab.transform.parent = Camera.main.transform;
        backgroundBlockerPrefab.transform.localScale = new Vector3(3000f, 3000f, 3000f);
        backgroundBlockerPrefab.SetActive(false);
        gridSystem = GridSystem.instance;
	}

    private void Update() {
        if (Input.GetKeyDown(KeyCode.Escape) && Application.platform == RuntimePlatform.Android) {
            if (GlobalVariables.instance.androidFocusMenu == gameObject) {
                GetComponent<Button>().onClick.Invoke();
                // Closing gave focus back at once; it is held to the end of the frame so another
                // back handler does not take this same press.
                GlobalVariables.instance.androidFocusMenu = gameObject;
                StartCoroutine("ResetFocus");
            }
        }
    }

    IEnumerator ResetFocus() {
        yield return new WaitForEndOfFrame();
        GlobalVariables.instance.androidFocusMenu = prevFocusObject;
    }

    public void ToggleOptionsMenu() {
        // Without an options menu nothing happens. Otherwise optionsOpen decides whether this
        // opens or closes.
        if (optionsMenu) {
            if (!optionsOpen) {
                optionsOpen = true;
                image.sprite = resumeButtonSprite;
                backgroundBlockerPrefab.SetActive(true);
                optionsMenu.SetActive(true);
                if (gridSystem) {
                    gridSystem.HideArrows();
                }
                ShowGameObjectsToHide(false);
                // The focus is saved here so that closing, by click or by back key, hands it back
                // to whichever menu held it before.
                prevFocusObject = GlobalVariables.instance.androidFocusMenu;
                GlobalVariables.instance.androidFocusMenu = gameObject;
            } else {
                optionsOpen = false;
                image.sprite = startingSprite;
                backgroundBlockerPrefab.SetActive(false);
                optionsMenu.SetActive(false);
                if (gridSystem) {
                    gridSystem.ShowArrows();
                }
                ShowGameObjectsToHide(true);
                GlobalVariables.instance.androidFocusMenu = prevFocusObject;
            }
        }
    }

    public bool MenuOpen() {
        return optionsOpen;
    }

    private void ShowGameObjectsToHide(bool b) {
        foreach (GameObject go in gameObjectsToHide) {
            go.SetActive(b);
        }
    }

}
