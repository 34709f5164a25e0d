/*
 * Holds shared toolbar state: the last-awoken instance in main and the selected tool, which Awake
 * resets to Drag.
 */
using UnityEngine;
using UnityEngine.UI;
public class ToolbarBehaviour : MonoBehaviour
{
    public static ToolbarBehaviour main;
    public enum Tools { Drag, Node, Joint }
    public static Tools currentTool;

    public GameObject world;

    public GameObject SpawnList;

    void Awake()
    {
        main = this;
        currentTool = Tools.Drag;
    }
}
