using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangeLayerBehaviour : MonoBehaviour
{
    int i;
    public void click()
    {
        i++;
        if (i == 3)
        {
            i = 0;
        }
        foreach (var limb in Global.limbsInWorld)
        {
            limb.gameObject.GetComponent<SpriteRenderer>().sprite = i == 0 ? limb.SkinSprite : i == 1 ? limb.FleshSprite : limb.BoneSprite;
        }
    }
}
