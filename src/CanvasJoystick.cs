/*
 * Turns pointer events from two on-screen sticks into static move and shoot state that any code
 * can read without a reference to this component. Each stick's down and drag handlers share one
 * routine, which moves the knob within a radius and stores a direction and angle. Up handlers
 * clear the held flag and recenter the knob. Awake clears both held flags.
 */
using UnityEngine;
using UnityEngine.EventSystems;



public class CanvasJoystick : MonoBehaviour {

    //Static
    public static Vector2 MoveDirection;
    public static float MoveAngle;
    public static bool MoveHeld = false;

    public static bool ShootHeld;
    public static Vector2 ShootDirection;
    public static float ShootAngle;

    public static void Reset()
    {
        MoveHeld = false;
        ShootHeld = false;
    }

    //Non static
    public GameObject MoveJoystick;
    public RectTransform MoveButtonBack;
    public RectTransform MoveButtonKnob;

    public GameObject ShootJoystick;
    public RectTransform ShootButtonBack;
    public RectTransform ShootButtonKnob;

    public void Awake()
    {
        Reset();
    }

    //---------------------------------- Move joystick --------------------------------
    void UpdateMoveRenderer(PointerEventData data)
    {
        Vector2 position = data.position;
        Vector2 buttonPosition = MoveButtonBack.position;
        Vector2 pushDir = position - buttonPosition;

        // Knob travel radius is 48% of the back and knob width difference, scaled by screen height
        // over a 600-pixel reference. For example, a back of 200, a knob of 100 and a 1200-pixel
        // screen give 100 * 0.48 * 2 = 96.
        float maxMagnitude = ((MoveButtonBack.sizeDelta.x - MoveButtonKnob.sizeDelta.x) * 0.48f) * (Screen.height / 600f);

        // A zero offset skips normalizing a zero vector and keeps the previous direction and
        // angle, but the stick is still marked held.
        if (pushDir.sqrMagnitude > 0f)
        {
            if (pushDir.magnitude > maxMagnitude)
            {
                position = buttonPosition + pushDir.normalized * maxMagnitude;
            }
            MoveButtonKnob.position = position;

            MoveDirection = pushDir.normalized;
            // Angle in degrees, counterclockwise from +x, between -180 and 180.
            MoveAngle = Mathf.Atan2(MoveDirection.y, MoveDirection.x) * Mathf.Rad2Deg;
        }

        MoveHeld = true;
    }
    

    //--------------------------------------------- SHOOT JOYSTICK -----------------------------------------------------------------

    void UpdateShootRenderer(PointerEventData data)
    {
        Vector2 position = data.position;
        Vector2 buttonPosition = ShootButtonBack.position;
        Vector2 pushDir = position- buttonPosition;

        float maxMagnitude = ((ShootButtonBack.sizeDelta.x - ShootButtonKnob.sizeDelta.x) * 0.48f) * (Screen.height / 600f);

        if (pushDir.sqrMagnitude > 0f)
        {
            if (pushDir.magnitude > maxMagnitude)
            {
                position = buttonPosition + pushDir.normalized * maxMagnitude;
            }
            ShootButtonKnob.position = position;

            ShootDirection = pushDir.normalized;
            ShootAngle = Mathf.Atan2(ShootDirection.y, ShootDirection.x) * Mathf.Rad2Deg;
        }
        
        ShootHeld = true;
    }


    public void MovePointerDown(BaseEventData data)
    {
        UpdateMoveRenderer((PointerEventData)data);

    }
    public void MoveDrag(BaseEventData data)
    {
        UpdateMoveRenderer((PointerEventData)data);
    }
    public void MovePointerUp(BaseEventData data)
    {
        MoveHeld = false;
        // Recenters the knob only; MoveDirection and MoveAngle keep their last values.
        MoveButtonKnob.position = MoveButtonBack.position;
    }

    public void ShootPointerDown(BaseEventData data)
    {
        UpdateShootRenderer((PointerEventData)data);
    }
    public void ShootDrag(BaseEventData data)
    {
        UpdateShootRenderer((PointerEventData)data);
    }
    public void ShootPointerUp(BaseEventData data)
    {
        ShootHeld = false;
        ShootButtonKnob.position = ShootButtonBack.position;
    }
}
