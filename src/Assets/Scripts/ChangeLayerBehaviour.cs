/*
 * Each click cycles every limb in Global.limbsInWorld through its skin, flesh and bone sprites.
 * The first click shows flesh.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangeLayerBehaviour : MonoBehaviour
{
    int spriteIndex;
    public void click()
    {
        spriteIndex++;
        if (spriteIndex == 3)
        {
            spriteIndex = 0;
        }
        foreach (var limb in Global.limbsInWorld)
        {
            limb.gameObject.GetComponent<SpriteRenderer>().sprite = spriteIndex == 0 ? limb.SkinSprite : spriteIndex == 1 ? limb.FleshSprite : limb.BoneSprite;
        }
    }
}
