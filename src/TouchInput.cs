using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TouchInput : MonoBehaviour
{
    /// <summary>
    /// -1 means no touch is currently assigned to this role.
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
    /// Presumably in screen pixels; a drag shorter than this is not taken as a shift.
    /// </summary>
    public float minShiftThreshold = 100;
}
