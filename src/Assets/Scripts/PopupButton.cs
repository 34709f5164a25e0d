/*
 * Closes the shared popup. It destroys every active button beside the PopupButton template,
 * sparing the template so later popups can clone it, then hides the window and the UI blocker.
 */
using UnityEngine;
using UnityEngine.Events;
public class PopupButton : MonoBehaviour
{
    public void ButtonGoBuuuuurrrr()
    {
        foreach (var X in PopupManager.Instance.PopupButton.transform.parent.GetComponentsInChildren<UnityEngine.UI.Button>())
        {
            if (X.gameObject.activeInHierarchy)
                Destroy(X.gameObject);
        }
        
        PopupManager.Instance.PopupWindow.SetActive(false);
        PopupManager.Instance.UiBlock.SetActive(false);
    }

    private void Update()
    {
        // Pressing LeftShift also starts Global.FixTrashUiSystem.
        if (Input.GetKeyDown(KeyCode.LeftShift))
            StartCoroutine(Global.FixTrashUiSystem());
    }

}
