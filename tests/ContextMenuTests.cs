/*
 * Drives the host through the right-click menu of one limb placed at (1, 0) and checks what each
 * entry does to the scene dump. Each test scripts a session with HostSession.Run and splits the
 * output at every `show`, so index n holds the nth dump. It then reads object lines, component
 * lines or button labels from that dump. Most menus open at (1, -0.3), which is on the limb but
 * clear of anything added at its centre.
 */
using System.IO;
using System.Linq;
using StbImageSharp;
using Xunit;
using static HostSession;

public class ContextMenuTests
{
    [Fact]
    public void RightClickOpensTheMenuOfWhatIsUnderTheMouse()
    {
        // A left click at the menu's spot and a right click on empty space at (-2, 1) should each
        // leave no menu. After Add Grip, a right click at the centre hits the grip, whose menu
        // holds Delete alone.
        string[] shows = Run(OneLimb, RightClick(1, -0.3f), "show", "down", "up", "show", RightClick(-2, 1), "show",
            RightClick(1, -0.3f), "press Add Grip", RightClick(1, 0), "show").Split("\nMain Camera pos");
        Assert.Equal("Delete|Add Grip|Add Vital Part|Toggle Limits|Flip Test|Change Limb Type|Limb Properties", Labels(shows[1], "Canvas/Menu"));
        Assert.DoesNotContain("ContextButton(Clone)", shows[2]);
        Assert.DoesNotContain("ContextButton(Clone)", shows[3]);
        Assert.Equal("Delete", Labels(shows[4], "Canvas/Menu"));
    }

    [Fact]
    public void DeleteRemovesTheLimbAndItsLayerEntry()
    {
        // Right-clicking at the centre reaches the limb here because no grip exists yet.
        string output = Run(OneLimb, RightClick(1, 0), "press Delete", "frames 2", "show");
        Assert.DoesNotContain(Limb, output);
        Assert.DoesNotContain("LayerEntry(Clone)", output);
        Assert.Contains("limbsInWorld=[]", Of(output, "Global", "Global"));
    }

    [Fact]
    public void GripSitsAtTheCentreDragsSnapsAndDeletes()
    {
        // The second Add Grip press must not make another grip. The Shift drag of 0.01 is expected
        // to end at 1.314, and moving the grip leaves the limb at (1, 0).
        string[] shows = Run(OneLimb, RightClick(1, -0.3f), "press Add Grip", RightClick(1, -0.3f), "press Add Grip", "show",
            Drag(1, 0, 1.3f, 0.2f), "key LeftShift", Drag(1.3f, 0.2f, 1.31f, 0.2f), "unkey LeftShift", "show",
            RightClick(1.314f, 0.2f), "press Delete", "show").Split("\nMain Camera pos");
        Assert.Equal(1, Count(shows[1], "grip(Clone) pos"));
        Assert.Contains("pos (1, 0, 0)", Of(shows[1], Limb + "/grip(Clone)"));
        Assert.Contains("Grip=grip(Clone)", Of(shows[1], Limb, "LimbBehaviour"));
        Assert.Contains("pos (1.314, 0.2, 0)", Of(shows[2], Limb + "/grip(Clone)"));
        Assert.Contains("pos (1, 0, 0)", Of(shows[2], Limb));
        Assert.DoesNotContain("grip(Clone)", shows[3]);
        Assert.Contains("Grip=null", Of(shows[3], Limb, "LimbBehaviour"));
    }

    [Fact]
    public void VitalPartDragsReshapesAndDeletes()
    {
        const string part = Limb + "/Vital Part Parent(Clone)";
        // Dragging from (1.15, 0.15) moves SecondPoint and resizes the part to a 0.3 square.
        // Dragging from (1.05, 0.05) by 0.5 along x moves the whole part.
        string[] shows = Run(OneLimb, RightClick(1, -0.3f), "press Add Vital Part", "show",
            Drag(1.15f, 0.15f, 1.25f, 0.25f), "show", Drag(1.05f, 0.05f, 1.55f, 0.05f), "show",
            RightClick(1.55f, 0.05f), "press Delete", "show").Split("\nMain Camera pos");
        Assert.Contains("pos (1, 0, -2)", Of(shows[1], part));
        Assert.Contains("VitalParts=[Vital Part Parent(Clone)]", Of(shows[1], Limb, "LimbBehaviour"));
        Assert.Contains("pos (1.2, 0.2, -2.1)", Of(shows[2], part + "/SecondPoint"));
        Assert.Contains("size=(0.3, 0.3)", Of(shows[2], part + "/SelectionArea", "SpriteRenderer"));
        Assert.Contains("size=(0.3, 0.3), offset=(0.05, 0.05)", Of(shows[2], part, "BoxCollider2D"));
        Assert.Contains("pos (1.5, 0, -2)", Of(shows[3], part));
        Assert.DoesNotContain("Vital Part Parent(Clone)", shows[4]);
        Assert.Contains("VitalParts=[]", Of(shows[4], Limb, "LimbBehaviour"));
    }

    [Fact]
    public void FlipTestAddsOneMirroredLimb()
    {
        // The second Flip Test press should add no spawn entry beyond #2. The limb placed from #2
        // is exported as Flip into the folder Flip0.
        string output = Run(out string dir, OneLimb, RightClick(1, -0.3f), "press Flip Test", RightClick(1, -0.3f), "press Flip Test",
            Place(-1, 0, "LimbEntry(Clone)#2"), "press Export", "type PopupInput Flip", "press Export#2", "show");
        Assert.Equal(2, Count(output.Split("\nMain Camera pos").Last(), "Canvas/SpawnList/LimbEntry(Clone)#"));
        Assert.Contains("Flipped=True", Of(output, Limb + "#1", "LimbBehaviour"));
        Assert.Contains("Flipped=True", Of(output, Limb + "#2", "LimbBehaviour"));
        var skin = ImageResult.FromMemory(File.ReadAllBytes(Path.Combine(Creatures(dir), "Flip0", "FlipCreatureSprites", "LimbSpriteSkin2.png")));
        // These are pixels 0 and 15 of the top row. The source is red on its left half, so blue
        // then red shows that the exported skin is mirrored.
        Assert.Equal(new byte[] { 0, 0, 255, 255, 255, 0, 0, 255 }, skin.Data.Take(4).Concat(skin.Data.Skip(15 * 4).Take(4)));
    }

    [Fact]
    public void ChangeLimbTypeOffersTheTypesAndRenamesTheEntry()
    {
        string[] shows = Run(OneLimb, RightClick(1, -0.3f), "press Change Limb Type", "show", "press Torso", "frames 2", "show").Split("\nMain Camera pos");
        Assert.Equal("Head|Torso|Arms|Legs", Labels(shows[1], "Canvas/PopupWindow/Buttons"));
        Assert.Contains("RoughClassification=Torso", Of(shows[2], Limb, "LimbBehaviour"));
        Assert.Contains("text=Torso1", Of(shows[2], "Canvas/Default/LayerEntry(Clone)/LimbName", "TextMeshProUGUI"));
        Assert.Contains("[inactive]", Of(shows[2], "Canvas/PopupWindow"));
    }

    [Fact]
    public void LimbPropertiesStoreTheTypedNumbers()
    {
        string[] fields = { "Health", "Strength", "BloodStrengthRatio", "BreakingThreshold", "FakeUprightForce", "Vitality" };
        // Each round types i+1 followed by 2.5, giving 12.5 up to 62.5, so each stored value shows
        // which field it reached. Strength and BloodStrengthRatio are expected under BaseStrength
        // and BloodMuscleStrengthRatio.
        string output = Run(OneLimb, RightClick(1, -0.3f), "press Limb Properties", "show", string.Join("\n", fields.Select((f, i) =>
            $"{RightClick(1, -0.3f)}\npress Limb Properties\npress {f}\ntype PopupInput {i + 1}2.5\npress Set")), "show");
        Assert.Equal(string.Join("|", fields), Labels(output.Split("\nMain Camera pos")[1], "Canvas/PopupWindow/Buttons"));
        string limb = Of(output, Limb, "LimbBehaviour");
        foreach (var stored in new[] { "Health=12.5", "BaseStrength=22.5", "BloodMuscleStrengthRatio=32.5", "BreakingThreshold=42.5", "FakeUprightForce=52.5", "Vitality=62.5" })
            Assert.Contains(stored, limb);
        Assert.Contains("[inactive]", Of(output, "Canvas/PopupWindow"));
    }

    [Fact]
    public void EmptyPropertyEntryKeepsTheValueAndLogsTheError()
    {
        // An empty entry should log a FormatException, leave Health at 50 and still close the
        // popup.
        string output = Run(OneLimb, RightClick(1, -0.3f), "press Limb Properties", "press Health", "type PopupInput", "press Set", "show");
        Assert.Contains("FormatException", output);
        Assert.Contains("Health=50", Of(output, Limb, "LimbBehaviour"));
        Assert.Contains("[inactive]", Of(output, "Canvas/PopupWindow"));
    }
}
