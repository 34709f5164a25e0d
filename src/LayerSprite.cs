/*
 * A UI row in the layer list, linked to one limb. Start fills in the label and sort order and
 * registers the row on the limb. ChangedInput applies a typed sort order. UpLayer and DownLayer
 * move the limb through the Default, Background and Foreground sorting layers by replacing this
 * row with a new one under the matching panel. SetAsVisible toggles an isolate mode that dims
 * every other limb.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LayerSprite : MonoBehaviour
{
    public LimbBehaviour LimbBehaviour;
    public int count;
    public TextMeshProUGUI LimbName;

    public TextMeshProUGUI VisImage;
    public TMP_InputField SortingLayerOrder;

    public bool isVis = false;
    public void Start()
    {
        // The label is the enum member name of RoughClassification followed by count. A count of 2
        // appends "2" to that name.
        LimbName.text = System.Enum.GetName(typeof(LimbBehaviour.BodyPart), LimbBehaviour.RoughClassification) + count.ToString();
        SortingLayerOrder.text = LimbBehaviour.GetComponent<SpriteRenderer>().sortingOrder.ToString();

        // This back-link lets SetAsVisible reach each limb's row through item.LayerSprite.
        LimbBehaviour.LayerSprite = this;
    }

    public void ChangedInput()
    {
        // Clearing the field restores the current order instead of applying it. Text that is not
        // an integer makes int.Parse throw a FormatException.
        if (string.IsNullOrEmpty(SortingLayerOrder.text))
        {
            SortingLayerOrder.text = LimbBehaviour.GetComponent<SpriteRenderer>().sortingOrder.ToString();
        }
        else
        {
            LimbBehaviour.GetComponent<SpriteRenderer>().sortingOrder = int.Parse(SortingLayerOrder.text);
        }
    }
    public void FixedUpdate()
    {
        // The label is refreshed on every physics step, so changes to the classification or count
        // appear on the row.
        LimbName.text = System.Enum.GetName(typeof(LimbBehaviour.BodyPart), LimbBehaviour.RoughClassification) + count.ToString();
        
    }
    public void UpLayer()
    {
        // Up cycles Default to Background, then to Foreground, then back to Default. Any other
        // layer name matches no case, and nothing happens.
        switch (LimbBehaviour.GetComponent<SpriteRenderer>().sortingLayerName)
        {
            case "Default":
                LimbBehaviour.GetComponent<SpriteRenderer>().sortingLayerName = "Background";
                GameObject layerEntry = Instantiate(LayerManager.Instance.UiPrefab, LayerManager.Instance.Background.transform,false);
                // Only the limb is passed on. The new row's count keeps its prefab value, and its
                // Start registers it as the limb's LayerSprite.
                layerEntry.GetComponent<LayerSprite>().LimbBehaviour = LimbBehaviour.GetComponent<LimbBehaviour>();
                // The fitter cycle lets the panels resize after a row is added to one and removed
                // from another.
                Global.Main.StartCoroutine(Global.FixTrashUiSystem());
                // Destroying this row finishes the move; the row only ever appears under the panel
                // for the limb's current layer.
                Destroy(gameObject);
                break;
            case "Background":
                LimbBehaviour.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground";
                GameObject layerEntry2 = Instantiate(LayerManager.Instance.UiPrefab, LayerManager.Instance.Foreground.transform,false);
                layerEntry2.GetComponent<LayerSprite>().LimbBehaviour = LimbBehaviour.GetComponent<LimbBehaviour>();
                Global.Main.StartCoroutine(Global.FixTrashUiSystem());
                Destroy(gameObject);
                break;
            case "Foreground":
                LimbBehaviour.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
                GameObject layerEntry3 = Instantiate(LayerManager.Instance.UiPrefab, LayerManager.Instance.Default.transform, false);
                layerEntry3.GetComponent<LayerSprite>().LimbBehaviour = LimbBehaviour.GetComponent<LimbBehaviour>();
                Global.Main.StartCoroutine(Global.FixTrashUiSystem());
                Destroy(gameObject);
                break;
        }
    }
    public void DownLayer()
    {
        // Down is the reverse cycle: Default to Foreground, then to Background, then back to
        // Default.
        switch (LimbBehaviour.GetComponent<SpriteRenderer>().sortingLayerName)
        {
            case "Default":
                LimbBehaviour.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground";
                GameObject layerEntry = Instantiate(LayerManager.Instance.UiPrefab, LayerManager.Instance.Foreground.transform, false);
                layerEntry.GetComponent<LayerSprite>().LimbBehaviour = LimbBehaviour.GetComponent<LimbBehaviour>();
                Global.Main.StartCoroutine(Global.FixTrashUiSystem());
                Destroy(gameObject);
                break;
            case "Background":
                LimbBehaviour.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
                GameObject layerEntry2 = Instantiate(LayerManager.Instance.UiPrefab, LayerManager.Instance.Default.transform, false);
                layerEntry2.GetComponent<LayerSprite>().LimbBehaviour = LimbBehaviour.GetComponent<LimbBehaviour>();
                Global.Main.StartCoroutine(Global.FixTrashUiSystem());
                Destroy(gameObject);
                break;
            case "Foreground":
                LimbBehaviour.GetComponent<SpriteRenderer>().sortingLayerName = "Background";
                GameObject layerEntry3 = Instantiate(LayerManager.Instance.UiPrefab, LayerManager.Instance.Background.transform, false);
                layerEntry3.GetComponent<LayerSprite>().LimbBehaviour = LimbBehaviour.GetComponent<LimbBehaviour>();
                Global.Main.StartCoroutine(Global.FixTrashUiSystem());
                Destroy(gameObject);
                break;
        }
    }
    public void SetAsVisible()
    {
        // Turning isolate on dims every limb in Global.limbsInWorld to 30% alpha and clears every
        // row's flag. It then shows this limb at full colour.
        if(isVis is false)
        {
            foreach (var item in Global.limbsInWorld)
            {
                item.gameObject.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.3f);
                item.LayerSprite.VisImage.color = Color.white;
                item.LayerSprite.isVis = false;
            }
            LimbBehaviour.gameObject.GetComponent<SpriteRenderer>().color = Color.white;
            // Color.white / 4 divides all four channels, giving (0.25, 0.25, 0.25, 0.25), which
            // marks this row as the isolated one.
            VisImage.color = Color.white / 4;
        } else
        {
            // Turning it off restores every limb to opaque white but resets only this row's icon.
            foreach (var item in Global.limbsInWorld)
            {
                item.gameObject.GetComponent<SpriteRenderer>().color = Color.white;
            }
            VisImage.color = Color.white;

        }
        // The flag flips after either branch, so the next call takes the other branch.
        isVis = !isVis;

    }
}
