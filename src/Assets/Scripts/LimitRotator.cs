/*
 * Drag handle for one end of a hinge's angle range. While it is held, the limit chosen by X
 * (Limits.x when true, Limits.y otherwise) follows the angle from center to the mouse.
 */
using UnityEngine;
public class LimitRotator : MonoBehaviour, IClickable
{
    bool drag;
    public HingeLimits axis;
    public Transform center;
    public bool X;
    public void Clicked()
    {
        drag = true;
    }
    public void UnClicked()
    {
        drag = false;
    }
    void Update()
    {
        if (drag)
        {
            Vector2 limits = new Vector2(0, 0);
            if (X)
            {
                // The mouse angle is negated before comparing. DeltaAngle gives the shortest
                // signed step in -180..180, so the limit stays continuous past ±180: an old limit
                // of 170 with a mouse angle of -170 gives a delta of 20 and a new limit of 190.
                float delta = Mathf.DeltaAngle(axis.Limits.x, Mathf.Rad2Deg * -Mathf.Atan2(Global.mousePos.y - center.position.y, Global.mousePos.x - center.position.x));
                limits = new Vector2(axis.Limits.x + delta, axis.Limits.y);
                if (Input.GetKey(KeyCode.LeftShift))
                {
                    // Shift snaps only the edited limit to 45-degree steps.
                    limits = new Vector2(Snapping.Snap(limits.x, 45), limits.y);
                }
            }
            else
            {
                float delta = Mathf.DeltaAngle(axis.Limits.y, Mathf.Rad2Deg * -Mathf.Atan2(Global.mousePos.y - center.position.y, Global.mousePos.x - center.position.x));
                limits = new Vector2(axis.Limits.x, axis.Limits.y + delta);
                if (Input.GetKey(KeyCode.LeftShift))
                {
                    limits = new Vector2(limits.x, Snapping.Snap(limits.y, 45));
                }
            }
            axis.Limits = limits;
        }
    }
}
