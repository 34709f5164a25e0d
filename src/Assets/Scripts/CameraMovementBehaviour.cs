/*
 * Moves and zooms the main camera each frame after other updates. Middle-mouse drag pans, and the
 * arrow keys pan at a speed that scales with zoom. The scroll wheel sets a target orthographic
 * size and a target point, and the camera eases toward both. Fields carry these zoom targets from
 * one frame to the next.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CameraMovementBehaviour : MonoBehaviour
{
    public float ScrollMovementLerp = 30f;
    public float MaxOrthoSize = 10f;
    public float MinOrthoSize = 0.5f;

    private Vector3 Origin;
    private Vector3 Difference;
    /// <summary>
    /// Want weights the glide toward targetCamMove. A scroll sets it to 1, and each frame
    /// multiplies it by 0.98, so the pull fades but never reaches exactly zero.
    /// </summary>
    private float Want;
    private Vector2 targetCamMove;
    private float targetSize = 2f;

    private void LateUpdate()
    {
        if (Input.GetMouseButtonDown(2))
        {
            Origin = Global.mousePos;
        }
        if (Input.GetMouseButton(2))
        {
            // Taking this difference from Origin places the camera so that the point grabbed on
            // press stays under the pointer while dragging.
            Difference = Global.mousePos - (Vector2)transform.position;
            Vector2 V = (Vector2)(Origin - Difference);
            transform.position = new Vector3(V.x, V.y, -10);
        }
        else
        {
            if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.LeftArrow))
            {
                // Speed is 5 × orthographicSize units per second, so panning feels the same at any
                // zoom. With both keys held, left wins.
                transform.position += new Vector3((Input.GetKey(KeyCode.LeftArrow) ? -1 : 1) * Time.deltaTime * 5f * Camera.main.orthographicSize, 0, 0);
            }
            if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.DownArrow))
            {
                transform.position += new Vector3(0, (Input.GetKey(KeyCode.DownArrow) ? -1 : 1) * Time.deltaTime * 5f * Camera.main.orthographicSize, 0);
            }
        }

        if (Input.mouseScrollDelta.y > 0 || Input.mouseScrollDelta.y < 0)
        {
            // Scrolling while the pointer is over a UI element does not zoom.
            if (!EventSystem.current.IsPointerOverGameObject())
            {
                float Moving = 0;
                if (Input.mouseScrollDelta.y > 0 && Camera.main.orthographicSize > MinOrthoSize)
                {
                    // The step is 25 × deltaTime × size. At size 4 and deltaTime 0.02 it is -2,
                    // giving a target of 2 before clamping.
                    Moving = -0.50f * Time.deltaTime * 50f * Camera.main.orthographicSize;
                    targetCamMove = Global.mousePos;
                    Want = 1;
                }
                if (Input.mouseScrollDelta.y < 0 && Camera.main.orthographicSize < MaxOrthoSize)
                {
                    Moving = 0.50f * Time.deltaTime * 50f * Camera.main.orthographicSize;
                    targetCamMove = (Vector2)transform.position - Global.mousePos;
                    Want = 1;
                }

                targetSize = Camera.main.orthographicSize + Moving;
            }

        }
        Camera.main.orthographicSize = Mathf.Clamp(Mathf.Lerp(Camera.main.orthographicSize, targetSize, Time.deltaTime * ScrollMovementLerp), MinOrthoSize, MaxOrthoSize);
        transform.position = Vector3.Lerp(transform.position,new Vector3(targetCamMove.x,targetCamMove.y,-10),Time.deltaTime * (ScrollMovementLerp/10f) * Want);
        Want *= 0.98f;
    }
}
