/*
 * Exports creatures through the Export popup and reads back the files written under the session's
 * home folder. One test exports the hinged, node-linked pair from PoseTests with B at (-1, 0)
 * retyped as Torso. It then checks generated script lines and every sprite PNG. The other test
 * exports without typing a name.
 */
using System.IO;
using StbImageSharp;
using Xunit;
using static HostSession;

public class ExportTests
{
    [Fact]
    public void ExportWritesTheScriptAndTheLimbSprites()
    {
        // The asserts expect Limb2 to be the torso: it has a brain, is a pump, pushes blood to
        // Limb1 along the B-to-A node, and is the connected body of Limb1's joint.
        string output = Run(out string dir, PoseTests.Joined, RightClick(-1, -0.3f), "press Change Limb Type", "press Torso", "press Export", "type PopupInput Bob", "press Export#2", "frames 2");
        string folder = Path.Combine(Creatures(dir), "Bob0");
        Assert.Contains(folder, output);
        Assert.DoesNotContain("Exception", output);
        string script = File.ReadAllText(Path.Combine(folder, "export.txt"));
        Assert.Contains("NameOverride = \"Bob\"", script);
        Assert.Contains("AfterSpawn = (Instance) =>\n                    {\nPersonBehaviour person = Instance.GetComponent<PersonBehaviour>();", script);
        Assert.Contains("Limb1.GetComponent<SpriteRenderer>().sprite = ModAPI.LoadSprite(\"BobCreatureSprites/LimbSpriteSkin1.png\");", script);
        Assert.Contains("Limb1Joint.connectedBody = Limb2.GetComponent<Rigidbody2D>();", script);
        Assert.Contains("lim1.min = -90f;\nlim1.max = 90f;", script);
        Assert.Contains("Limb1Joint.useLimits = true;", script);
        Assert.Contains("Limb2.GetComponent<CirculationBehaviour>().PushesTo = new CirculationBehaviour[]{\n       Limb1.GetComponent<CirculationBehaviour>(),", script);
        Assert.Contains("Limb2.GetComponent<CirculationBehaviour>().IsPump = true;", script);
        Assert.Contains("Limb1.GetComponent<LimbBehaviour>().HasBrain = false;", script);
        Assert.Contains("Limb2.GetComponent<LimbBehaviour>().IsLethalToBreak = true;\n  Limb2.GetComponent<LimbBehaviour>().HasBrain = true;", script);
        string[] kinds = { "Skin", "Flesh", "Bone", "Damage" };
        // Flesh and bone keep their imported sizes, and the damage sprite takes the skin's 16x32.
        // The skin's first pixel stays red because nothing here is flipped.
        int[][] sizes = { new[] { 16, 32 }, new[] { 14, 30 }, new[] { 12, 28 }, new[] { 16, 32 } };
        for (int limb = 1; limb <= 2; limb++)
            for (int k = 0; k < 4; k++)
            {
                var png = ImageResult.FromMemory(File.ReadAllBytes(Path.Combine(folder, "BobCreatureSprites", $"LimbSprite{kinds[k]}{limb}.png")));
                Assert.Equal(sizes[k], new[] { png.Width, png.Height });
                if (k == 0)
                    Assert.Equal(new byte[] { 255, 0, 0, 255 }, png.Data[..4]);
            }
    }

    [Fact]
    public void EmptyNameExportsAsUnnamedCreature()
    {
        Run(out string dir, Import, Place(1, 0), "press Export", "press Export#2", "frames 2");
        Assert.Contains("NameOverride = \"Unnamed Creature\"", File.ReadAllText(Path.Combine(Creatures(dir), "Unnamed Creature0", "export.txt")));
    }
}
