/*
 * Splits touches between an on-screen D-pad and a grid shift gesture. A touch that begins inside
 * the D-pad rectangle becomes the joystick finger; the first other touch becomes the shift finger.
 * That finger's world-space drag from its start point goes to the grid system until it lifts.
 * Finger ids and the shift direction are static, shared by all instances.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TouchInput : MonoBehaviour
{
    /// <summary>
    /// A value of -1 means no finger is assigned.
    /// </summary>
    public static int joystickID = -1;
    public static int shiftID = -1;
    public static Vector3 shiftStartPoint = Vector3.zero;
    public static Vector2 shiftDirection = Vector2.zero;

    private Vector3 DpadCenter;

    public GameObject player;

    public RectTransform Dpad;

    private GridSystem gridSystem;

    public float joystickDeadZone = 0.19f;
    /// <summary>
    /// In screen pixels; a drag shorter than this is not taken as a shift.
    /// </summary>
    public float minShiftThreshold = 100;

    void Start()
    {
        gridSystem = GridSystem.instance;
        if (Dpad)
        {
            // The center is read once at start; if the D-pad moves later, hit tests still use the
            // old center.
            DpadCenter = Dpad.position;
        }
    }

    void Update()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            if (touch.phase == TouchPhase.Began)
            {
                // A touch that begins on the D-pad belongs to it and is never taken as a shift.
                if (Dpad && Mathf.Abs(touch.position.x - DpadCenter.x) <= Dpad.sizeDelta.x * 0.5f &&
                    Mathf.Abs(touch.position.y - DpadCenter.y) <= Dpad.sizeDelta.y * 0.5f)
                {
                    joystickID = touch.fingerId;
                }
                else if (shiftID == -1)
                {
                    // Only one shift finger exists at a time; other touches outside the D-pad are
                    // ignored while it is active.
                    shiftID = touch.fingerId;
                    shiftStartPoint = touch.position;
                }
            }
            else if (touch.fingerId == shiftID)
            {
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    // Lifting or cancelling the shift finger ends the shift and frees the slot.
                    gridSystem.StopShift();
                    shiftID = -1;
                }
                else
                {
                    Camera cam = Camera.main;
                    // The drag is measured in world units, while the threshold check below uses
                    // screen pixels.
                    shiftDirection = cam.ScreenToWorldPoint(touch.position) - cam.ScreenToWorldPoint(shiftStartPoint);
                    // Once the board has left its section, every move follows the finger.
                    if (!gridSystem.snap || Vector2.Distance(touch.position, shiftStartPoint) >= minShiftThreshold)
                    {
                        // With the default threshold of 100, a 60-pixel drag moves the grid only
                        // when snap is off.
                        gridSystem.ShiftGrid(shiftDirection);
                    }
                }
            }
            else if (touch.fingerId == joystickID && (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled))
            {
                joystickID = -1;
            }
        }
    }
}
