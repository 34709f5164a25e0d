/*
 * Checks limb import, placement, tool selection and dragging. Import builds a hidden limbPrefab
 * holding the picked sprites, plus a spawn entry for it. Placing drags that entry into the world,
 * which makes a numbered clone and a layer entry.
 */
using Xunit;
using static HostSession;

public class LimbTests
{
    [Fact]
    public void ImportAddsASpawnEntryHoldingAHiddenLimb()
    {
        string output = Run(Import, "show");
        Assert.Contains("Sprite 16x32", Of(output, "Canvas/SpawnList/LimbEntry(Clone)", "Image"));
        Assert.Contains("limbPrefab [inactive]", Of(output, "limbPrefab"));
        Assert.Contains("SkinSprite=Sprite 16x32, FleshSprite=Sprite 14x30, BoneSprite=Sprite 12x28, DamSprite=Sprite 16x32", Of(output, "limbPrefab", "LimbBehaviour"));
    }

    [Fact]
    public void CancelledSkinEndsTheImportAndCancelledFleshLeavesItOut()
    {
        // A cancelled skin pick should end the import with no entry. In the second session, the
        // cancelled flesh pick leaves FleshSprite null while the bone still loads.
        string output = Run("press Import", "cancel", "show");
        Assert.DoesNotContain("Exception", output);
        Assert.DoesNotContain("LimbEntry(Clone)", output);
        output = Run("press Import", "pick {dir}/skin.png", "cancel", "pick bone.png", "show");
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("SkinSprite=Sprite 16x32, FleshSprite=null, BoneSprite=Sprite 12x28", Of(output, "limbPrefab", "LimbBehaviour"));
    }

    [Fact]
    public void PlacedLimbsSitInTheWorldWithCountedLayerEntries()
    {
        string output = Run(Import, Place(1, 0.5f), Place(-1, 0), "show");
        // Duplicate names get #1 and #2 in the dump. Layer entries are named by type and count,
        // here Head1 and Head2.
        Assert.Contains("World/limbPrefab(Clone)#1 pos (1, 0.5, 0)", output);
        Assert.Contains("World/limbPrefab(Clone)#2 pos (-1, 0, 0)", output);
        Assert.Contains("limbsInWorld=[limbPrefab(Clone)#1, limbPrefab(Clone)#2]", Of(output, "Global", "Global"));
        Assert.Contains("text=Head1", Of(output, "Canvas/Default/LayerEntry(Clone)#1/LimbName#1", "TextMeshProUGUI"));
        Assert.Contains("text=Head2", Of(output, "Canvas/Default/LayerEntry(Clone)#2/LimbName#2", "TextMeshProUGUI"));
    }

    [Fact]
    public void ToolButtonsSetTheCurrentTool()
    {
        string[] shows = Run("press Node", "show", "press Joint", "show", "press Drag", "show").Split("\nMain Camera pos");
        Assert.Contains("currentTool=Node", Of(shows[1], "Global", "ToolbarBehaviour"));
        Assert.Contains("currentTool=Joint", Of(shows[2], "Global", "ToolbarBehaviour"));
        Assert.Contains("currentTool=Drag", Of(shows[3], "Global", "ToolbarBehaviour"));
    }

    [Fact]
    public void DragMovesSnapsAndRotatesALimbButNotThroughTheUi()
    {
        // Grabbing at (1.1, 0.1) keeps the 0.1 offset, so moving to (1.6, 0.3) puts the limb at
        // (1.5, 0.2). Holding A and then D while the button stays down turns it to 45 and then 15.
        // The last drag starts over the Drag button and must leave the limb where it was.
        string[] shows = Run(Import, Place(1, 0), "move 1.1 0.1", "down", "move 1.6 0.3", "show",
            "key LeftShift", "move 1.61 0.3", "show", "key A", "frames 15", "unkey A", "unkey LeftShift", "show",
            "key D", "frames 29", "unkey D", "up", "show",
            "over Drag", "down", "move 0 0", "up", "show").Split("\nMain Camera pos");
        const string limb = "World/limbPrefab(Clone)";
        Assert.Contains("pos (1.5, 0.2, 0) rot 0", Of(shows[1], limb));
        Assert.Contains("pos (1.514, 0.2, 0) rot 0", Of(shows[2], limb));
        Assert.Contains("pos (1.51, 0.2, 0) rot 45", Of(shows[3], limb));
        Assert.Contains("pos (1.51, 0.2, 0) rot 15", Of(shows[4], limb));
        Assert.Contains("pos (1.51, 0.2, 0) rot 15", Of(shows[5], limb));
    }
}
