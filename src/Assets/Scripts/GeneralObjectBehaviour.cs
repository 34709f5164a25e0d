/*
 * Objects with this component open a context menu listing these buttons.
 */
using System.Collections.Generic;
using UnityEngine;

public class GeneralObjectBehaviour : MonoBehaviour
{
    public List<ContextMenuButton> buttons = new List<ContextMenuButton>();
}
