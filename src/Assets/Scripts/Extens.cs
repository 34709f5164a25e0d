/*
 * Static helpers: opening a folder in the system shell, copying Vector2 points into a LineRenderer
 * or EdgeCollider2D, and wrapping an integer. They also mirror a texture into a new sprite and
 * build a mirrored limb template with its spawn-list entry.
 */
using System.IO;
using UnityEngine;

public static class Extens
{
    public static void OpenFolder(string folderPath)
    {
        if (Directory.Exists(folderPath))
        {
            Debug.Log(folderPath);
            // UseShellExecute lets the operating system open the folder in its file browser
            // instead of running it as a program.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(folderPath) { UseShellExecute = true });
        }
        else
        {
            Debug.Log("no existy");
        }
    }
    public static void SetPositions(this LineRenderer line,params Vector2[] positions)
    {
        // The count is set first so every SetPosition index is in range. Points get a z of 0.
        line.positionCount = positions.Length;
        for (int i = 0; i < positions.Length; i++)
        {
            line.SetPosition(i,positions[i]);
        }

    }
    public static void SetPositions(this EdgeCollider2D col, params Vector2[] positions)
    {
        col.points = positions;
    }
    public static int LoopAround(int val)
    {
        if (val > 79)
        {
            // This uses integer division: 200 gives loops 2 and returns 200 - 158 = 42. Values of
            // 79 or below, negatives included, come back unchanged.
            int loops = Mathf.FloorToInt(val / 79);
            return val - (loops * (79));
        }
        else
        {
          return val;
        }
    }
    public static Sprite Flip(this Texture2D texture)
    {
        Texture2D newTex = new Texture2D(texture.width, texture.height);
        for (int y = 0; y < texture.height; y++)
        {
            for (int x = texture.width - 1; x >= 0; x--)
            {
                // Column x reads source column width-1-x, so with width 10, x 0 takes column 9.
                newTex.SetPixel(x,y,texture.GetPixel(texture.width - 1 - x, y));
            }
        }
        newTex.filterMode = FilterMode.Point;
        newTex.Apply();
        // Apply uploads the pixels before the sprite is made, with a centred pivot and 35 pixels
        // per unit.
        return Sprite.Create(newTex, new Rect(0, 0, newTex.width, newTex.height), new Vector2(0.5f, 0.5f), 35);
    }
    public static void CreateFlippedLimb(Sprite Skin,Sprite Flesh, Sprite Bone,Sprite Dam)
    {
        GameObject obj = UnityEngine.Object.Instantiate(ImportSprite.main.Prefab, ToolbarBehaviour.main.SpawnList.transform, false);
        GameObject g =  new GameObject("limbPrefab");
        Skin = Skin.texture.Flip();
        g.AddComponent<SpriteRenderer>().sprite = Skin;
        g.AddComponent<LimbBehaviour>().SkinSprite = Skin;
        g.GetComponent<LimbBehaviour>().FleshSprite = Flesh.texture.Flip();
        g.GetComponent<LimbBehaviour>().BoneSprite = Bone.texture.Flip();
        g.GetComponent<LimbBehaviour>().DamSprite = Dam;
        g.GetComponent<LimbBehaviour>().Flipped = true;
        g.AddComponent<GeneralObjectBehaviour>();
        g.AddComponent<PolygonCollider2D>();
        // The template stays inactive, and the spawn-list entry's PlacingThing holds it. The
        // damage sprite is used without mirroring.
        g.SetActive(false);
        obj.GetComponent<UnityEngine.UI.Image>().sprite = Skin;
        obj.GetComponent<LimbUIBehaviour>().PlacingThing = g;
    }
}
