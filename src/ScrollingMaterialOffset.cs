/*
 * Scrolls the texture of this object's UI Image material upward a little each frame, and destroys
 * the object at start when it has no Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollingMaterialOffset : MonoBehaviour {
    [SerializeField]
    private float scrollSpeed = 0.25f;

    private float offset;
    private float rotate;

    private void Start()
    {
        if (!GetComponent<Image>())
        {
            DestroyImmediate(this.gameObject);
        }
    }

    void Update () {
        offset += Time.deltaTime * scrollSpeed / 10;
        GetComponent<Image>().material.SetTextureOffset("_MainTex", new Vector2(0, offset));

    }
}
