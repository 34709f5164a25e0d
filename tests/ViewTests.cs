/*
 * Checks the per-limb layer controls, the View toggle and the camera. Up and Down move the limb to
 * another sorting layer, and its single layer entry then appears under the Canvas child named for
 * that layer.
 */
using System.Linq;
using Xunit;
using static HostSession;

public class ViewTests
{
    [Fact]
    public void UpAndDownMoveTheLimbBetweenSortingLayers()
    {
        string[] shows = Run(OneLimb, "press Up", "frames 2", "show", "press Up", "frames 2", "show", "press Up", "frames 2", "show",
            "press Down", "frames 2", "show").Split("\nMain Camera pos");
        // Up from Default goes to Background, then Foreground, then Default again. Down from
        // Default returns to Foreground. Each layer sets its own z: 0.1, -0.1 and 0.
        string[] layers = { "Background", "Foreground", "Default", "Foreground" }, z = { "0.1", "-0.1", "0", "-0.1" };
        for (int i = 0; i < 4; i++)
        {
            Assert.Contains($"sortingLayerName={layers[i]},", Of(shows[i + 1], Limb, "SpriteRenderer"));
            Assert.Contains($"pos (1, 0, {z[i]})", Of(shows[i + 1], Limb));
            Assert.Equal(1, Count(shows[i + 1], "LayerEntry(Clone) pos"));
            Assert.Contains($"LimbBehaviour={"limbPrefab(Clone)"}", Of(shows[i + 1], $"Canvas/{layers[i]}/LayerEntry(Clone)", "LayerSprite"));
        }
    }

    [Fact]
    public void OrderEntrySetsTheSortingOrder()
    {
        string output = Run(OneLimb, "type Order 3", "show");
        Assert.Contains("sortingOrder=3,", Of(output, Limb, "SpriteRenderer"));
    }

    [Fact]
    public void EmptyOrderEntryPutsTheCurrentOrderBack()
    {
        // An empty Order entry should put the text 3 back rather than clear it, and the sorting
        // order stays 3.
        string output = Run(OneLimb, "type Order 3", "type Order", "show");
        Assert.Contains("text=3", Of(output, "Canvas/Default/LayerEntry(Clone)/Order", "TMP_InputField"));
        Assert.Contains("sortingOrder=3,", Of(output, Limb, "SpriteRenderer"));
    }

    [Fact]
    public void EyeIsolatesALimbAndAgainShowsAll()
    {
        // Eye on limb #1 fades the other limb to alpha 0.3 and dims its own icon. Pressing it
        // again restores full color.
        string[] shows = Run(OneLimb, Place(-1, 0), "press Eye#1", "show", "press Eye#1", "show").Split("\nMain Camera pos");
        Assert.Contains("color=RGBA(1, 1, 1, 1)", Of(shows[1], Limb + "#1", "SpriteRenderer"));
        Assert.Contains("color=RGBA(1, 1, 1, 0.3)", Of(shows[1], Limb + "#2", "SpriteRenderer"));
        Assert.Contains("color=RGBA(0.25, 0.25, 0.25, 0.25)", Of(shows[1], "Canvas/Default/LayerEntry(Clone)#1/Eye#1/VisImage#1", "TextMeshProUGUI"));
        Assert.Contains("color=RGBA(1, 1, 1, 1)", Of(shows[2], Limb + "#2", "SpriteRenderer"));
        Assert.Contains("color=RGBA(1, 1, 1, 1)", Of(shows[2], "Canvas/Default/LayerEntry(Clone)#1/Eye#1/VisImage#1", "TextMeshProUGUI"));
    }

    [Fact]
    public void ViewCyclesFleshBoneAndSkin()
    {
        string[] shows = Run(OneLimb, "press View", "show", "press View", "show", "press View", "show").Split("\nMain Camera pos");
        Assert.Contains("sprite=Sprite 14x30", Of(shows[1], Limb, "SpriteRenderer"));
        Assert.Contains("sprite=Sprite 12x28", Of(shows[2], Limb, "SpriteRenderer"));
        Assert.Contains("sprite=Sprite 16x32", Of(shows[3], Limb, "SpriteRenderer"));
    }

    [Fact]
    public void CameraPansMovesCentresAndZoomsWithinItsBounds()
    {
        string zoomIn = string.Concat(Enumerable.Repeat("scroll 1\nframes 10\n", 5)), zoomOut = string.Concat(Enumerable.Repeat("scroll -1\nframes 10\n", 12));
        // A middle drag by (1, 0.8) moves the camera by the opposite amount and the backdrop
        // texture by an eighth of that, (-0.125, -0.1). One RightArrow press moves x by 0.167, and
        // Center returns to the origin. Scrolling over the Drag button leaves the size at 2, and
        // scrolling in the world brings it to 1.167. Long zoom runs stop at 0.5 and 10.
        string[] shows = Run("move 0 0", "down 2", "move 1 0.8", "up 2", "show", "key RightArrow", "unkey RightArrow", "show",
            "press Center", "show", "over Drag", "scroll 1", "frames 10", "show", "move 0 0", "scroll 1", "frames 30", "show",
            zoomIn + "show", zoomOut + "show").Split("\nMain Camera pos");
        Assert.StartsWith(" (-1, -0.8, -10)", shows[1]);
        Assert.Contains("Mat=Backdrop _MainTex offset (-0.125, -0.1)", Of(shows[1], "Backdrop", "Loop"));
        Assert.StartsWith(" (-0.833, -0.8, -10)", shows[2]);
        Assert.StartsWith(" (0, 0, -10)", shows[3]);
        Assert.Contains("orthographicSize=2", shows[4]);
        Assert.Contains("orthographicSize=1.167", shows[5]);
        Assert.Contains("orthographicSize=0.5", shows[6]);
        Assert.Contains("orthographicSize=10", shows[7]);
    }
}
