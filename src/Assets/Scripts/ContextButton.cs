/*
 * Runs its assigned action on the context menu's selected object, then closes the menu.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ContextButton : MonoBehaviour
{

    public UnityAction<GameObject> action;


    public void Clicked()
    {
        action.Invoke(ContextMenuBehaviour.SelectedObj);
        ContextMenuBehaviour.main.CloseButtons();
    }
}
