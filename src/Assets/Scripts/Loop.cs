/*
 * Offsets the material's main texture by camera position divided by 8, so the texture scrolls as
 * the camera moves.
 */
using UnityEngine;
public class Loop : MonoBehaviour
{
    public Material Mat;
    public Camera Cam;
    private void Update()
    {
        Mat.SetTextureOffset("_MainTex", (Vector2)this.Cam.transform.position / 8f);
    }
}
