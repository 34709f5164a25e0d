/*
 * Builds a new limb from PNG files the user picks with SimpleFileBrowser. OggPress starts a
 * coroutine that asks in turn for the skin, flesh and bone images. Cancelling the skin dialog ends
 * the whole process, while the flesh and bone dialogs may be cancelled, which leaves those sprites
 * null. After the skin loads, a damage texture of the same size is filled from DamageTexture. The
 * coroutine then adds a UI entry under the toolbar spawn list and hands it an inactive object that
 * carries all four sprites. newPath remembers the folder of the last file picked so the next
 * dialog opens there.
 */
using SimpleFileBrowser;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImportSprite : MonoBehaviour
{
    public GameObject Prefab;
    public UISkin UISkin;
    public Texture2D DamageTexture;
    public string newPath;
    public static ImportSprite main;

    void Start()
    {
        main = this;
        // The filters are set again in the coroutine before each import.
        FileBrowser.SetFilters(true, new FileBrowser.Filter("Images", ".png"));
        FileBrowser.SetDefaultFilter(".png");
        FileBrowser.SetExcludedExtensions(".lnk", ".tmp", ".zip", ".rar", ".exe");
        FileBrowser.AddQuickLink("Users", "C:\\Users", null);
        FileBrowser.Skin = UISkin;
    }

    private IEnumerator ShowLoadDialogCoroutine()
    {
        FileBrowser.SetFilters(true, new FileBrowser.Filter("Images", ".png"));
        FileBrowser.SetDefaultFilter(".png");
        // The first dialog opens in the last used folder, or in the data path when newPath is
        // empty.
        yield return FileBrowser.WaitForLoadDialog(FileBrowser.PickMode.FilesAndFolders, true, newPath != string.Empty ? newPath : Application.dataPath, null, "Select Skin Sprite", "Load");
        Sprite Skin = null;
        Sprite Flesh = null;
        Sprite Bone = null;
        Sprite Dam = null;
        Debug.Log(FileBrowser.Success);
        if (FileBrowser.Success && FileBrowser.Result.Length > 0)
        {
            byte[] bytes = FileBrowserHelpers.ReadBytesFromFile(FileBrowser.Result[0]);
            Texture2D texture;
            // LoadImage resizes this 1x1 placeholder to the PNG's real size.
            texture = new Texture2D(1, 1);
            texture.LoadImage(bytes);
            texture.filterMode = FilterMode.Point;
            texture.Apply();
            // Pivot at the centre and 35 pixels per world unit; the same settings are used for
            // every sprite made here.
            Skin = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 35);
            Texture2D damTexture;
            damTexture = new Texture2D(texture.width, texture.height);
            for(int y = 0; y < damTexture.height; y++)
            {
                for (int x = 0; x < damTexture.width; x++)
                {
                    // Each pixel of the skin-sized texture is read from DamageTexture at the
                    // coordinates Extens.LoopAround gives for x and y.
                    damTexture.SetPixel(x,y,DamageTexture.GetPixel(Extens.LoopAround(x), Extens.LoopAround(y)));
                }
            }
            damTexture.filterMode = FilterMode.Point;
            damTexture.Apply();
            Dam = Sprite.Create(damTexture, new Rect(0, 0, damTexture.width, damTexture.height), new Vector2(0.5f, 0.5f), 35);
        }
        else
        {
            yield break;
        }
        // Result still holds the skin file here, so the flesh dialog opens in the skin's folder.
        newPath = System.IO.Path.GetDirectoryName(FileBrowser.Result[0]);
        yield return FileBrowser.WaitForLoadDialog(FileBrowser.PickMode.FilesAndFolders, true, newPath, null, "Select Flesh Sprite", "Load");
        if (FileBrowser.Success && FileBrowser.Result.Length > 0)
        {
            byte[] bytes = FileBrowserHelpers.ReadBytesFromFile(FileBrowser.Result[0]);
            Texture2D texture;
            texture = new Texture2D(1, 1);
            texture.LoadImage(bytes);
            texture.filterMode = FilterMode.Point;
            texture.Apply();
            Flesh = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 35);
            // The folder is updated only when a flesh file is picked; the bone dialog opens there
            // or stays in the skin's folder.
            newPath = System.IO.Path.GetDirectoryName(FileBrowser.Result[0]);
        }
        yield return FileBrowser.WaitForLoadDialog(FileBrowser.PickMode.FilesAndFolders, true, newPath, null, "Select Bone Sprite", "Load");
        if (FileBrowser.Success && FileBrowser.Result.Length > 0)
        {
            byte[] bytes = FileBrowserHelpers.ReadBytesFromFile(FileBrowser.Result[0]);
            Texture2D texture;
            texture = new Texture2D(1, 1);
            texture.LoadImage(bytes);
            texture.filterMode = FilterMode.Point;
            texture.Apply();
            Bone = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 35);
        }
        // This runs even when the flesh or bone dialog was cancelled.
        var obj = Instantiate(Prefab, ToolbarBehaviour.main.SpawnList.transform, false);
        var limb = new GameObject("limbPrefab");
        limb.AddComponent<SpriteRenderer>().sprite = Skin;
        limb.AddComponent<LimbBehaviour>().SkinSprite = Skin;
        limb.GetComponent<LimbBehaviour>().FleshSprite = Flesh;
        limb.GetComponent<LimbBehaviour>().BoneSprite = Bone;
        limb.GetComponent<LimbBehaviour>().DamSprite = Dam;
        limb.AddComponent<GeneralObjectBehaviour>();
        limb.AddComponent<PolygonCollider2D>();
        // The limb object is kept inactive; the UI entry gets it through PlacingThing.
        limb.SetActive(false);
        obj.GetComponent<Image>().sprite = Skin;
        obj.GetComponent<LimbUIBehaviour>().PlacingThing = limb;
    }
    public void OggPress()
    {
        StartCoroutine(ShowLoadDialogCoroutine());
    }
}
