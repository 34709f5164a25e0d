/*
 * Switches the two joined limbs into Pose mode and checks the physics copies built from them. A
 * second press is expected to remove those copies.
 */
using Xunit;
using static HostSession;

public class PoseTests
{
    // Limb A at (1, 0) hinged to B at (-1, 0) with limits (-90, 90); a node from B to A, so only B is kinematic.
    internal static readonly string Joined = string.Join("\n", Import, Place(1, 0), Place(-1, 0), "press Joint", Drag(1.1f, 0.2f, -0.9f, 0.1f),
        "press Node", Drag(-1, -0.3f, 1, -0.3f), "press Drag", Drag(1.4f, 0.2f, 1.1f, 0.5f));

    [Fact]
    public void PoseReplacesTheWorldWithPhysicsObjectsAndBack()
    {
        // Copies named Limbhead replace the inactive World. The hinge anchor (0.1, 0.2) is the
        // joint drag's start (1.1, 0.2) minus A's position. B has no hinge, so Of returns an empty
        // string for it.
        string[] shows = Run(Joined, "press Pose", "show", "press Pose", "frames 5", "show").Split("\nMain Camera pos");
        Assert.Contains("World [inactive]", shows[1]);
        Assert.Contains("pos (1, 0, 0)", Of(shows[1], "Limbhead#1"));
        Assert.Contains("sprite=Sprite 16x32", Of(shows[1], "Limbhead#1", "SpriteRenderer"));
        Assert.Contains("gravityScale=0, drag=100, angularDrag=100, mass=0.05, isKinematic=False", Of(shows[1], "Limbhead#1", "Rigidbody2D"));
        Assert.Contains("isKinematic=True", Of(shows[1], "Limbhead#2", "Rigidbody2D"));
        Assert.Contains("size=(0.457, 0.914)", Of(shows[1], "Limbhead#1", "BoxCollider2D"));
        Assert.Contains("anchor=(0.1, 0.2), connectedAnchor=(0, 0), autoConfigureConnectedAnchor=True, useLimits=True, connectedBody=Limbhead#2, limits={min=-90, max=90}",
            Of(shows[1], "Limbhead#1", "HingeJoint2D"));
        Assert.Equal("", Of(shows[1], "Limbhead#2", "HingeJoint2D"));
        Assert.Contains("\nWorld pos", shows[2]);
        Assert.DoesNotContain("Limbhead", shows[2]);
    }

    [Fact]
    public void DraggingAPoseObjectPullsItTowardTheMouse()
    {
        // After 30 frames held at (2, 0), x is expected between 1.3 and 2, pulled toward the mouse
        // rather than set to it.
        string output = Run(Joined, "press Pose", "move 1 0", "down", "move 2 0", "frames 30", "up", "show");
        Assert.Matches(@"^Limbhead#1 pos \(1\.[3-9]\d*, 0, 0\)", Of(output, "Limbhead#1"));
    }
}
