/*
 * A draggable grip marker. If it has a limb, it attaches to that limb's origin when it starts, and
 * it offers a "Delete" context-menu button. Clicked starts the drag and UnClicked ends it; Update
 * moves it with the cursor in between.
 */
using UnityEngine;

public class GripLocation : GeneralObjectBehaviour, IClickable
{
    bool drag;
    Vector2 offset;
    public LimbBehaviour attachedLimb;
    void Start()
    {
        if (attachedLimb)
        {
            transform.SetParent(attachedLimb.transform);
            transform.localPosition = Vector3.zero;
        }

        ContextMenuButton button = new ContextMenuButton();
        button.Title = "Delete";
        button.act = delegate (GameObject x)
        {
            // The button's action destroys whichever object it is invoked with.
            Destroy(x);
        };
        buttons.Add(button);
    }

    void Update()
    {
        if (drag is true)
        {
            if (Input.GetKey(KeyCode.LeftShift))
            {
                // Holding Left Shift snaps the position to a half-pixel grid (Global.pixelSize).
                transform.position = Snapping.Snap(Global.mousePos + offset, Vector2.one * Global.pixelSize);
            }
            else
            {
                transform.position = Global.mousePos + offset;
            }
        }
    }
    public void Clicked()
    {
        // Keeping the grab offset stops the marker from jumping so that its centre sits under the
        // cursor.
        offset = (Vector2)transform.position - Global.mousePos;
        drag = true;
    }

    public void UnClicked()
    {
        drag = false;
    }
}
