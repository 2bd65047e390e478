/*
 * Flashes an arrow image with a pulsing yellowish tint while flash is on and resets it to faint
 * white when flash is turned off. It also forwards horizontal and vertical shift requests of
 * shiftAmount to the grid system.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIArrow : MonoBehaviour {

    private Image image;
    private bool flash;

    [SerializeField]
    private int shiftAmount = 15;

    // Use this for initialization
    void Start () {
        image = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update () {
        if (flash)
        {
            // Alpha ping-pongs between 0.25 and 0.7, and a full cycle takes 1.8 seconds.
            Color c = new Color(1f, 1f, 0.7f, 0.25f + Mathf.PingPong(Time.time * 0.5f, 0.45f));
            image.color = Color.Lerp(image.color, c, 0.5f);
        }
    }

    public void Flash(bool b)
    {
        flash = b;
        if (!flash)
        {
            image.color = new Color(1, 1, 1, 0.15f);
        }
    }

    public void ShiftHorizontal()
    {
        GridSystem.instance.ShiftHorizontal(shiftAmount);
    }

    public void ShiftVertical()
    {
        GridSystem.instance.ShiftVertical(shiftAmount);
    }
}
