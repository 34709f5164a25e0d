/*
 * An IClickable that follows the pointer while pressed, keeping its grab offset and its z. Holding
 * Left Shift snaps the position to a grid of Global.pixelSize. With CanDrag false, presses are
 * ignored.
 */
using UnityEngine;

public class Draggable : MonoBehaviour, IClickable
{
    bool drag;
    Vector2 offset;

    public bool CanDrag = true;
    void Update()
    {
        if (drag)
        {
            if (Input.GetKey(KeyCode.LeftShift))
            {
                Vector2 pos2 = Snapping.Snap(Global.mousePos + offset, Vector2.one * Global.pixelSize);
                transform.position = new Vector3(pos2.x, pos2.y, transform.position.z);
            }
            else
            {
                Vector2 pos = Global.mousePos + offset;
                transform.position = new Vector3(pos.x,pos.y, transform.position.z);
            }
        }
    }

    public void Clicked()
    {
        if (CanDrag)
        {
            // The offset is stored so the object does not jump onto the pointer.
            offset = (Vector2)transform.position - Global.mousePos;
            drag = true;
        }
    }

    public void UnClicked()
    {
        drag = false;
    }
}
