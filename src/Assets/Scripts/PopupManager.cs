/*
 * A single scene-wide popup, reached through the static Instance that Start assigns, so no popup
 * can open before then. Popup shows a title and description. PopupInput hides the description and
 * shows an empty text box whose contents the button actions read through PopupInputText. Both
 * clone the PopupButton template once per setting and add its action to onClick.
 * PopupButton.ButtonGoBuuuuurrrr destroys the clones and closes the window.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupManager : MonoBehaviour
{
    public static PopupManager Instance;

    public GameObject PopupWindow;
    public TextMeshProUGUI PopupTitle;
    public TextMeshProUGUI PopupDescription;
    public TMP_InputField PopupInputText;
    public GameObject PopupInputBox;

    public GameObject PopupButton;
    public GameObject UiBlock;

    public string input;

    private void Start()
    {
        Instance = this;
    }

    public static void Popup(string Title, string Description, params PopupSetting[] popupSettings)
    {
        Instance.PopupTitle.text = Title;
        Instance.PopupDescription.gameObject.SetActive(true);
        Instance.PopupInputBox.gameObject.SetActive(false);
        Instance.PopupDescription.text = Description;
        // With no settings, the window opens without adding any buttons.
        if (popupSettings.Length > 0)
        {
            foreach (var item in popupSettings)
            {
                // Clones share the template's parent so they sit in the same layout. They are
                // activated here, and ButtonGoBuuuuurrrr destroys only active buttons.
                GameObject i = GameObject.Instantiate(Instance.PopupButton, Instance.PopupButton.transform.parent);
                i.GetComponentInChildren<TextMeshProUGUI>().text = item.ButtonText;
                i.GetComponent<Button>().onClick.AddListener(item.action);
                i.SetActive(true);
            }
        }
        Instance.PopupWindow.SetActive(true);
        Instance.UiBlock.SetActive(true);
    }

    public static void PopupInput(string Title, params PopupSetting[] popupSettings)
    {
        Instance.PopupTitle.text = Title;
        // Cleared so a Set action never reads the previous popup's value.
        Instance.PopupInputText.text = String.Empty;
        Instance.PopupDescription.gameObject.SetActive(false);
        Instance.PopupInputBox.gameObject.SetActive(true);
        if (popupSettings.Length > 0)
        {
            foreach (var item in popupSettings)
            {
                GameObject i = GameObject.Instantiate(Instance.PopupButton, Instance.PopupButton.transform.parent);
                i.GetComponentInChildren<TextMeshProUGUI>().text = item.ButtonText;
                i.GetComponent<Button>().onClick.AddListener(item.action);
                i.SetActive(true);
            }
        }
        Instance.PopupWindow.SetActive(true);
        Instance.UiBlock.SetActive(true);
    }
}

/// <summary>
/// One popup button: its label and the action added to its onClick.
/// </summary>
public class PopupSetting
{
    public string ButtonText;
    public UnityEngine.Events.UnityAction action;
}
