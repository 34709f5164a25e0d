/*
 * Draws a hinge's angle limits as two colliders whose parents are rotated to match Limits. It
 * shows or hides them to follow the limb's UsingLimits flag, and writes Limits into the limb's
 * joint every frame.
 */
using UnityEngine;

public class HingeLimits : MonoBehaviour
{
    public Vector2 Limits = new Vector2(0, 90);
    public BoxCollider2D Top;
    public BoxCollider2D Bottom;

    public Vector2 prevLimits = new Vector2(0,0);
    public LimbBehaviour limb;
    void Update()
    {
        // The rotations are recomputed only when Limits changes.
        if(prevLimits != Limits)
        {
            // With Limits (0, 90), Top's parent is rotated to -90 degrees and Bottom's parent to
            // 360 - 90 - 90 = 180 degrees.
            Top.transform.parent.rotation = Quaternion.Euler(0, 0, -Limits.x - 90);
            Bottom.transform.parent.rotation = Quaternion.Euler(0, 0, 360 - Limits.y - 90);
            prevLimits = Limits; 
        }
        if (limb != null)
        {
            if (limb.UsingLimits is true && Top.gameObject.activeSelf is false)
            {
                Top.gameObject.SetActive(true);
                Bottom.gameObject.SetActive(true);
            }
            if (limb.UsingLimits is false && Top.gameObject.activeSelf is true)
            {
                Top.gameObject.SetActive(false);
                Bottom.gameObject.SetActive(false);
            }
            limb.Joint.bodyLimits = Limits;

        }
    }
}
