/*
 * On right-button release, closes any open menu and point-tests the world under the pointer. If
 * the hit object has a GeneralObjectBehaviour, it becomes SelectedObj and one button is built per
 * entry in its buttons list, each ContextButton getting that entry's action. Left-button release
 * closes the menu. main is set in Awake, so other scripts can reach it only after this object has
 * awoken.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ContextMenuBehaviour : MonoBehaviour
{
    /// <summary>
    /// Static list of created button objects, destroyed by CloseButtons.
    /// </summary>
    public static List<GameObject> Buttons = new List<GameObject>();
    public static ContextMenuBehaviour main;
    public static GameObject SelectedObj;

    public GameObject ButtonPrefab;
    public Transform MenuTransform;
    public RectTransform canvasRect;

    private void Awake()
    {
        main = this;
    }
    public void CreateButtons()
    {
      
        MenuTransform.gameObject.SetActive(true);
        foreach (var item in SelectedObj.gameObject.GetComponent<GeneralObjectBehaviour>().buttons)
        {
            var obj = Instantiate(ButtonPrefab, MenuTransform);
            obj.GetComponent<ContextButton>().action = item.act;
            obj.GetComponentInChildren<TextMeshProUGUI>().text = item.Title;
            Buttons.Add(obj);
        }
        // Dividing screen pixels by the canvas scale converts the pointer position into canvas
        // units.
        MenuTransform.GetComponent<RectTransform>().anchoredPosition =  ((Vector2)Input.mousePosition/canvasRect.localScale.x);
    }

    public void CloseButtons()
    {

        foreach (GameObject Obj in Buttons)
        {
            Destroy(Obj);
        }
        MenuTransform.gameObject.SetActive(true);
    }
    void Update()
    {
        if (Input.GetMouseButtonUp(1))
        {

            CloseButtons();

            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (hit.transform != null && hit.transform.gameObject.TryGetComponent(out GeneralObjectBehaviour g))
            {
                SelectedObj = hit.transform.gameObject;
                CreateButtons();
            }
            
        }

        if (Input.GetMouseButtonUp(0))
        {
            CloseButtons();
        }
    }
}
