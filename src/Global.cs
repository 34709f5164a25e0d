/*
 * Holds scene-wide state: a static reference to itself set in Start, the cursor position in world
 * space refreshed every frame, a pixel size, and a list of limbs. While Backspace is held, Update
 * raycasts at the cursor against the "Wire" layer and removes what it hits. FixTrashUiSystem is a
 * coroutine that switches the ContentSizeFitter on the three LayerManager panels off and on across
 * several frames, forcing canvas updates in between.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Global : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so it is null for code that runs before this Start; LayerSprite uses it
    /// to start FixTrashUiSystem.
    /// </summary>
    public static Global Main;
    public Camera cam;
    public static Vector2 mousePos;
    private void Start()
    {
        Main = this;
    }
    private void Update()
    {
        // ScreenToWorldPoint returns a Vector3 and assigning it to a Vector2 drops z; GripLocation
        // reads this every frame for dragging.
        mousePos = cam.ScreenToWorldPoint(Input.mousePosition);
        if (Input.GetKey(KeyCode.Backspace))
        {
            // A zero direction means only colliders overlapping the cursor point are hit.
            RaycastHit2D hit = Physics2D.Raycast(mousePos, Vector2.zero, 9999, LayerMask.GetMask("Wire"));
            if (hit.transform != null)
            {
                // A hit inside a NodeConnection is removed through that component's Destroy, and
                // the rest of this frame's handling is skipped.
                if (hit.transform.gameObject.GetComponentInParent<NodeConnection>() != null)
                {
                    hit.transform.gameObject.GetComponentInParent<NodeConnection>().Destroy();
                    return;
                }
                // Otherwise the hit belongs to a limb's joint: the limb's Joint reference and
                // jointAdded flag are cleared before the hit object is destroyed.
                hit.transform.gameObject.GetComponentInParent<LimbBehaviour>().Joint = null;
                hit.transform.gameObject.GetComponentInParent<LimbBehaviour>().jointAdded = false;
                Destroy(hit.transform.gameObject);
            }
            
        }
    }

    /// <summary>
    /// Half of one pixel at 35 pixels per unit, the rate ImportSprite uses for its sprites:
    /// (1/35)/2 = 1/70, about 0.0143 world units.
    /// </summary>
    public static float pixelSize = (1 / 35f) / 2f;

    public static List<LimbBehaviour> limbsInWorld = new List<LimbBehaviour>();

    /// <summary>
    /// Sequence: off, wait two frames, force update, on, wait, force update, off, wait, force
    /// update, on. All three panels end with their fitters enabled.
    /// </summary>
    public static IEnumerator FixTrashUiSystem()
    {
        LayerManager.Instance.Default.GetComponent<ContentSizeFitter>().enabled = false;
        LayerManager.Instance.Background.GetComponent<ContentSizeFitter>().enabled = false;
        LayerManager.Instance.Foreground.GetComponent<ContentSizeFitter>().enabled = false;
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        Canvas.ForceUpdateCanvases();
        LayerManager.Instance.Default.GetComponent<ContentSizeFitter>().enabled = true;
        LayerManager.Instance.Background.GetComponent<ContentSizeFitter>().enabled = true;
        LayerManager.Instance.Foreground.GetComponent<ContentSizeFitter>().enabled = true;
        yield return new WaitForEndOfFrame();
        Canvas.ForceUpdateCanvases();
        LayerManager.Instance.Default.GetComponent<ContentSizeFitter>().enabled = false;
        LayerManager.Instance.Background.GetComponent<ContentSizeFitter>().enabled = false;
        LayerManager.Instance.Foreground.GetComponent<ContentSizeFitter>().enabled = false;
        yield return new WaitForEndOfFrame();
        Canvas.ForceUpdateCanvases();
        LayerManager.Instance.Background.GetComponent<ContentSizeFitter>().enabled = true;
        LayerManager.Instance.Default.GetComponent<ContentSizeFitter>().enabled = true;
        LayerManager.Instance.Foreground.GetComponent<ContentSizeFitter>().enabled = true;
    }
}
