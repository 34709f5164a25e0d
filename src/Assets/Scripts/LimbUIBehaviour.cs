/*
 * Spawns a limb from a UI palette entry. A press instantiates PlacingThing under the world, adds a
 * numbered entry to the layer list, and the new limb follows the mouse until release. Amount is
 * static, so the numbering is shared by all palette entries.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class LimbUIBehaviour : MonoBehaviour, IClickable
{
    bool drag;
    GameObject Limb;
    public GameObject PlacingThing;
    public static int Amount;
    public void Clicked()
    {
        // Counts every limb spawned from any palette entry; the new layer entry shows this number.
        Amount += 1;
            Limb = Instantiate(PlacingThing, ToolbarBehaviour.main.world.transform);
            Limb.SetActive(true);
        GameObject layerEntry = Instantiate(LayerManager.Instance.UiPrefab, LayerManager.Instance.Default.transform, false);
        layerEntry.GetComponent<LayerSprite>().LimbBehaviour = Limb.GetComponent<LimbBehaviour>();
        layerEntry.GetComponent<LayerSprite>().count = Amount;
        Global.Main.StartCoroutine(Global.FixTrashUiSystem());
            drag = true;
    }

    public void UnClicked()
    {
        drag = false;
        Limb = null;
    }

    void Update()
    {
        if (drag)
        {
            // Casting to Vector2 puts the limb at z 0.
            Limb.transform.position = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
    }
}
