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
            Vector2 Thing = new Vector2(0, 0);
            if (X)
            {
                float Thing2 = Mathf.DeltaAngle(axis.Limits.x, Mathf.Rad2Deg * -Mathf.Atan2(Global.mousePos.y - center.position.y, Global.mousePos.x - center.position.x));
                Thing = new Vector2(axis.Limits.x + Thing2, axis.Limits.y);
                if (Input.GetKey(KeyCode.LeftShift))
                {
                    Thing = new Vector2(Snapping.Snap(Thing.x, 45), Thing.y);
                }
            }
            else
            {
                float Thing2 = Mathf.DeltaAngle(axis.Limits.y, Mathf.Rad2Deg * -Mathf.Atan2(Global.mousePos.y - center.position.y, Global.mousePos.x - center.position.x));
                Thing = new Vector2(axis.Limits.x, axis.Limits.y + Thing2);
                if (Input.GetKey(KeyCode.LeftShift))
                {
                    Thing = new Vector2(Thing.x, Snapping.Snap(Thing.y, 45));
                }
            }
            axis.Limits = Thing;
        }
    }
}
