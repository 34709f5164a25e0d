/*
 * Pairs a button object and title with an action that receives a GameObject.
 */
using UnityEngine;
using UnityEngine.UIElements;
using UnityEngine.Events;
public struct ContextMenuButton
{
    public GameObject Button;
    public string Title;
    public UnityEngine.Events.UnityAction<GameObject> act;

}
