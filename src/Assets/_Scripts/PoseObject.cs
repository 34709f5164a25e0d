/*
 * While clicked, pulls the object's Rigidbody2D toward the mouse each frame.
 */
using UnityEngine;

public class PoseObject : MonoBehaviour, IClickable
{
    private bool clicked = false;

    public void Clicked()
    {
        clicked = true;
    }

    public void UnClicked()
    {
        clicked = false;
    }



    void Update()
    {
        if (clicked)
        {
            // The force is five times the offset, so a copy 2 units away is pulled with 10.
            gameObject.GetComponent<Rigidbody2D>().AddForce((Global.mousePos - (Vector2)transform.position) * 5, ForceMode2D.Force);
        }
    }
}
