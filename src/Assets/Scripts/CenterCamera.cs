/*
 * Button handler that moves the main camera to the world origin, keeping its z.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Serialization;
public class CenterCamera : MonoBehaviour
{
    public void click()
    {
        Camera.main.transform.position = new Vector3(0, 0, Camera.main.transform.position.z);
    }
}
