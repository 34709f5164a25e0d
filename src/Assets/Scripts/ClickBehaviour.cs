/*
 * Routes left-button presses to an IClickable. It first runs a 2D physics point test at
 * Global.mousePos that skips the Wire layer. If that finds nothing clickable, it tries the topmost
 * UI element under the pointer. The object that took the press gets UnClicked on release.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickBehaviour : MonoBehaviour
{
    public GameObject prevObject;


    public IClickable click;





    void Update()
    { 
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit2D hit = Physics2D.Raycast(Global.mousePos, Vector2.zero, 9999, ~LayerMask.GetMask("Wire"));
            // TryGetComponent overwrites click even when it fails, so click always holds the
            // latest lookup's result.
            if (hit.transform != null && hit.transform.gameObject.TryGetComponent(out click))
            {
                prevObject = hit.transform.gameObject;
                click.Clicked();
                Debug.Log("Clicked");
            }
            else
            {


                PointerEventData pointer = new PointerEventData(EventSystem.current);
                pointer.position = Input.mousePosition;
                List<RaycastResult> raycastResults = new List<RaycastResult>();

                EventSystem.current.RaycastAll(pointer, raycastResults);
                if (raycastResults.Count > 0)
                {
                    if (raycastResults[0].gameObject.TryGetComponent(out click))
                    {
                        prevObject = raycastResults[0].gameObject;
                        click.Clicked();
                        Debug.Log("Clicked");
                    }
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // prevObject is set only when Clicked ran, so each UnClicked is paired with a
            // successful press.
            if(prevObject != null)
            {
                click.UnClicked();
                Debug.Log("UnClicked");
                prevObject = null;
            }
        }

    }
}
