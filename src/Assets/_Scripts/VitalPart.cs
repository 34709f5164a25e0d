/*
 * A draggable rectangular area attached to a limb, spanning two marker points. Each frame, Update
 * fits a sprite and box collider to the points and, while dragging, moves the object to the mouse,
 * snapped to a grid if LeftShift is held. Clicked stores the mouse offset and starts dragging;
 * UnClicked stops it. Start adds a Delete entry to the inherited buttons list, and OnDestroy
 * removes the part from its limb's VitalParts.
 */
using System.Collections.Generic;
using UnityEngine;

public class VitalPart : GeneralObjectBehaviour, IClickable
{
    public bool CanDrag = true;

    public Transform FirstPoint;
    public Transform SecondPoint;
    public SpriteRenderer SelectionArea;
    public BoxCollider2D boxCollider2D;
    public LimbBehaviour AttachedLimb;

    private bool drag = false;
    private Vector2 offset;

    void Start()
    {

        ContextMenuButton del = new ContextMenuButton
        {
            Title = "Delete",
            act = delegate (GameObject x)
            {
                // Destroys whichever object the menu passes to the action.
                Destroy(x);
            },
        };
        buttons.Add(del);
    }

    void OnDestroy()
    {
        // Assumes AttachedLimb is set when the part is destroyed.
        AttachedLimb.VitalParts.Remove(this);
    }

    void Update()
    {
        SelectionArea.transform.position = (FirstPoint.position + SecondPoint.position) / 2;
        // The size is signed: points at (2,0) and (0,1) give (-2,1).
        SelectionArea.size = new Vector2(SecondPoint.position.x - FirstPoint.position.x, SecondPoint.position.y - FirstPoint.position.y);
        // The collider takes absolute values, so (-2,1) becomes (2,1).
        boxCollider2D.size = new Vector2(Mathf.Abs(SelectionArea.size.x), Mathf.Abs(SelectionArea.size.y));
        boxCollider2D.offset = SelectionArea.transform.localPosition;

        if (drag)
        {
            //Drag the gameobject with the mouse & snap it to the grid space
            if (Input.GetKey(KeyCode.LeftShift))
            {
                Vector2 v = Snapping.Snap(Global.mousePos + offset, Vector2.one * Global.pixelSize);
                // Only x and y follow the mouse; z is kept unchanged.
                transform.position = new Vector3(v.x, v.y, transform.position.z);
            }
            else
            {
                //Drag the gameobject with the mouse & don't snap it to the grid space
                Vector2 v = Global.mousePos + offset;
                transform.position = new Vector3(v.x, v.y, transform.position.z);
            }
        }
    }
    public void Clicked()
    {
        if (CanDrag)
        {
            // The offset keeps the grab point under the cursor: an object at (3,3) grabbed with
            // the mouse at (1,1) gives an offset of (2,2).
            offset = (Vector2)transform.position - Global.mousePos;
            drag = true;
        }
    }

    public void UnClicked()
    {
        drag = false;
    }
}
