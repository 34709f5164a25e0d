/*
 * Redraws a two-point line between From and To every frame and updates a matching edge collider so
 * the line can be clicked. It keeps itself in DisableWireView.hinges for its lifetime.
 */
using UnityEngine;
public class LineRendererUpdater : MonoBehaviour
{
    public Transform From;
    public Transform To;
    public LineRenderer line;
    public EdgeCollider2D edge;
    private void Update()
    {
        line.SetPositions(new Vector2[] { From.position, To.position });
        // The collider points are converted into this object's local space, while the line uses
        // world positions.
        edge.SetPositions(new Vector2[] { transform.InverseTransformPoint(From.position), transform.InverseTransformPoint(To.position) });
    }
    private void Start()
    {
        ContextMenuButton Button = new ContextMenuButton { Title = "Delete" };
        // Delete clears the parent limb's Joint and jointAdded, so that limb can make a new joint.
        Button.act = new UnityEngine.Events.UnityAction<GameObject>(x => { x.GetComponentInParent<LimbBehaviour>().Joint = null; x.GetComponentInParent<LimbBehaviour>().jointAdded = false; Destroy(x); });
        gameObject.GetComponent<GeneralObjectBehaviour>().buttons.Add(Button);
        DisableWireView.hinges.Add(this);
    }
    private void OnDestroy()
    {
        DisableWireView.hinges.Remove(this);
    }
}
