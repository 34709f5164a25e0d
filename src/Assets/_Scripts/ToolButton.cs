/*
 * When its Button is clicked, makes the assigned tool the current toolbar tool.
 */
using UnityEngine;
using UnityEngine.UI;
public class ToolButton : MonoBehaviour
{
    public ToolbarBehaviour.Tools tool;

    void Start()
    {
        gameObject.GetComponent<Button>().onClick.AddListener(Click);
    }

    public void Click()
    {
        ToolbarBehaviour.currentTool = tool;
    }

}
