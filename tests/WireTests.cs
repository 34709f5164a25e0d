/*
 * Checks the two kinds of wire between limbs A at (1, 0) and B at (-1, 0): node links made with
 * the Node tool and hinges made with the Joint tool. Each is made by dragging from one limb to the
 * other. The tests then check the records on both LimbBehaviours and the drawn wires. They also
 * check removal through Backspace, the context menu, deleting a limb, and the Nodes and Hinges
 * buttons.
 */
using System.Linq;
using Xunit;
using static HostSession;

public class WireTests
{
    const string A = "World/limbPrefab(Clone)#1", B = "World/limbPrefab(Clone)#2";
    static readonly string TwoLimbs = Import + "\n" + Place(1, 0) + "\n" + Place(-1, 0);

    [Fact]
    public void NodeLinksTwoLimbsWithAWire()
    {
        // The line positions are in world space at z -0.5. The edge collider's points are relative
        // to A, so B's x of -1 becomes -2.
        string output = Run(TwoLimbs, "press Node", Drag(1, 0, -1, 0), "show");
        Assert.Contains("To=limbPrefab(Clone)#2", Of(output, A, "NodeConnection"));
        Assert.Contains("connectedTo=limbPrefab(Clone)#1", Of(output, B, "LimbBehaviour"));
        Assert.Contains("layer 8 pos", Of(output, A + "/NodeLineRenderer(Clone)"));
        Assert.Contains("LineRenderer: positions=[(1, 0, -0.5), (-1, 0, -0.5)]", Of(output, A + "/NodeLineRenderer(Clone)", "LineRenderer"));
        Assert.Contains("EdgeCollider2D: points=[(0, 0), (-2, 0)]", Of(output, A + "/NodeLineRenderer(Clone)", "EdgeCollider2D"));
    }

    [Fact]
    public void SecondLinksAndReleasesOverEmptySpaceAreRemoved()
    {
        // Repeating A to B, the reverse B to A, and drags ending on empty space at (3, 1) with
        // either tool should all leave only the first node link and no hinge.
        string last = Run(TwoLimbs, "press Node", Drag(1, 0, -1, 0), Drag(1, 0.1f, -1, 0.1f), Drag(-1, 0.2f, 1, 0.2f), Drag(1, 0.3f, 3, 1),
            "press Joint", Drag(1, 0.3f, 3, 1), "frames 2", "show").Split("\nMain Camera pos").Last();
        Assert.Equal(1, Count(last, "NodeConnection:"));
        Assert.Equal(1, Count(last, "NodeLineRenderer(Clone) layer"));
        Assert.DoesNotContain("HingeWire(Clone)", last);
        Assert.Contains("Connections=[limbPrefab(Clone)#1]", Of(last, A, "LimbBehaviour"));
    }

    [Fact]
    public void HingeJoinsTwoLimbsFollowsThemAndGoesWithB()
    {
        // The second Joint drag runs from B to A, and B is expected to get no joint. Dragging B
        // down by 0.2 moves the hinge's To point from (-0.9, 0.1) to (-0.9, -0.1). Deleting B
        // clears A's joint and removes its wire.
        string[] shows = Run(TwoLimbs, "press Joint", Drag(1.1f, 0.2f, -0.9f, 0.1f), Drag(-1, -0.3f, 1, -0.3f),
            "press Drag", Drag(-1, -0.3f, -1, -0.5f), "show", RightClick(-1, -0.5f), "press Delete", "frames 2", "show").Split("\nMain Camera pos");
        Assert.Contains("Joint={anchor=(0.1, 0.2, 0), connectedAnchor=(0.1, 0.1, 0), body=limbPrefab(Clone)#1, connectedBody=limbPrefab(Clone)#2", Of(shows[1], A, "LimbBehaviour"));
        Assert.Contains("Joint=null", Of(shows[1], B, "LimbBehaviour"));
        Assert.Contains("pos (-0.9, -0.1, 0)", Of(shows[1], A + "/HingeWire(Clone)/To"));
        Assert.Contains("pos (1.4, 0.2, -5)", Of(shows[1], A + "/HingeWire(Clone)/From/HingeLimits/TopPivot/Top"));
        Assert.DoesNotContain("(off)", Of(shows[1], A + "/HingeWire(Clone)", "EdgeCollider2D"));
        Assert.Contains("Joint=null", Of(shows[2], "World/limbPrefab(Clone)", "LimbBehaviour"));
        Assert.DoesNotContain("HingeWire(Clone)", shows[2]);
    }

    [Fact]
    public void LimitHandlesSetTheLimitsAndToggleLimitsHidesThem()
    {
        const string top = A + "/HingeWire(Clone)/From/HingeLimits/TopPivot/Top";
        // The top handle at (1.4, 0.2) is moved without Shift first, leaving (-90, 90), and with
        // Shift down it gives -45. The drag starting at (1.1, -0.1) sets bodyLimits to (-39.806,
        // 0). Each right click at (0.9, -0.35) lands on A, and Toggle Limits hides both handles
        // and then shows them again.
        string[] shows = Run(TwoLimbs, "press Joint", Drag(1.1f, 0.2f, -0.9f, 0.1f), "press Drag",
            "move 1.4 0.2", "down", "move 1.1 0.5", "show", "key LeftShift", "move 1.4 0.45", "show", "unkey LeftShift", "up",
            Drag(1.1f, -0.1f, 1.4f, 0.2f), "show", RightClick(0.9f, -0.35f), "press Toggle Limits", "show",
            RightClick(0.9f, -0.35f), "press Toggle Limits", "show").Split("\nMain Camera pos");
        Assert.Contains("Limits=(-90, 90)", Of(shows[1], A + "/HingeWire(Clone)/From/HingeLimits", "HingeLimits"));
        Assert.Contains("Limits=(-45, 90)", Of(shows[2], A + "/HingeWire(Clone)/From/HingeLimits", "HingeLimits"));
        Assert.Contains("bodyLimits=(-39.806, 0)", Of(shows[3], A, "LimbBehaviour"));
        Assert.Contains("UsingLimits=False", Of(shows[4], A, "LimbBehaviour"));
        Assert.Contains("[inactive]", Of(shows[4], top));
        Assert.Contains("[inactive]", Of(shows[4], A + "/HingeWire(Clone)/From/HingeLimits/BottomPivot/Bottom"));
        Assert.DoesNotContain("[inactive]", Of(shows[5], top));
    }

    [Fact]
    public void BackspaceAndTheContextMenuDeleteWires()
    {
        // Holding Backspace while the mouse passes over the node wire at (0, 0) and the hinge wire
        // at (0, 0.3) removes both. The pair is then rebuilt and deleted through each wire's
        // context menu.
        string[] shows = Run(TwoLimbs, "press Node", Drag(1, 0, -1, 0), "press Joint", Drag(1.1f, 0.3f, -0.9f, 0.3f),
            "move 0 0", "key Backspace", "move 0 0.3", "unkey Backspace", "show",
            "press Node", Drag(1, 0, -1, 0), "press Joint", Drag(1.1f, 0.3f, -0.9f, 0.3f), "show",
            RightClick(0, 0), "press Delete", RightClick(0, 0.3f), "press Delete", "show").Split("\nMain Camera pos");
        Assert.Contains("Joint=null", Of(shows[1], A, "LimbBehaviour"));
        Assert.DoesNotContain("NodeLineRenderer", shows[1]);
        Assert.DoesNotContain("HingeWire(Clone)", shows[1]);
        Assert.Contains("NodeLineRenderer", shows[2]);
        Assert.Contains("HingeWire(Clone)", shows[2]);
        Assert.Contains("Joint=null", Of(shows[3], A, "LimbBehaviour"));
        Assert.DoesNotContain("NodeLineRenderer", shows[3]);
        Assert.DoesNotContain("HingeWire(Clone)", shows[3]);
    }

    [Fact]
    public void NodesAndHingesButtonsHideAndShowWires()
    {
        const string wire = A + "/NodeLineRenderer(Clone)";
        // Nodes disables the line's renderer and collider but keeps the object, while Hinges
        // deactivates the whole hinge wire.
        string[] shows = Run(TwoLimbs, "press Node", Drag(1, 0, -1, 0), "press Joint", Drag(1.1f, 0.3f, -0.9f, 0.3f),
            "press Nodes", "press Hinges", "show", "press Nodes", "press Hinges", "show").Split("\nMain Camera pos");
        Assert.Contains("LineRenderer (off)", Of(shows[1], wire, "LineRenderer"));
        Assert.Contains("EdgeCollider2D (off)", Of(shows[1], wire, "EdgeCollider2D"));
        Assert.Contains("[inactive]", Of(shows[1], A + "/HingeWire(Clone)"));
        Assert.Contains("LineRenderer: ", Of(shows[2], wire, "LineRenderer"));
        Assert.Contains("EdgeCollider2D: ", Of(shows[2], wire, "EdgeCollider2D"));
        Assert.DoesNotContain("[inactive]", Of(shows[2], A + "/HingeWire(Clone)"));
    }
}
