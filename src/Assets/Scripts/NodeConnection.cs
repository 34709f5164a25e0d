/*
 * One link from a limb to another. It lives as a component on the source limb's GameObject and
 * owns a child wire. LimbBehaviour calls BeginNodeAttachment on press, which shows the wire
 * following the mouse, then an EndNodeAttachment overload on release. Once attached, Update draws
 * the wire and fits the edge collider between both limbs. The connection removes itself when its
 * target is destroyed, or when it never got a target and the mouse button is up.
 */
using UnityEngine;
using UnityEngine.Events;
public class NodeConnection : MonoBehaviour, IClickable
{
    public LimbBehaviour From;
    public LimbBehaviour To;
    public EdgeCollider2D edgeCollider;
    bool Attached;
    LineRenderer connectionWire;
    bool nodeMode = false;

    private void Awake()
    {
        // Runs during AddComponent, so From and the wire are ready before Clicked calls
        // BeginNodeAttachment.
        From = gameObject.GetComponent<LimbBehaviour>();
        connectionWire = Instantiate(Resources.Load<GameObject>("NodeLineRenderer")).GetComponent<LineRenderer>();
        connectionWire.transform.SetParent(transform);
        connectionWire.transform.localPosition = Vector3.zero;
        connectionWire.transform.localRotation = Quaternion.identity;
        connectionWire.positionCount = 2;
        connectionWire.enabled = false;
        edgeCollider = connectionWire.gameObject.GetComponent<EdgeCollider2D>();
        ContextMenuButton Button = new ContextMenuButton { Title = "Delete" };
        // The wire's Delete action finds this component up the parent chain and removes the whole
        // connection.
        Button.act = new UnityAction<GameObject>(x => x.GetComponentInParent<NodeConnection>().Destroy());
        connectionWire.gameObject.GetComponent<GeneralObjectBehaviour>().buttons.Add(Button);
        DisableWireView.nodes.Add(this);
    }
    private void OnDestroy()
    {
        DisableWireView.nodes.Remove(this);
    }
    public void BeginNodeAttachment()
    {
        nodeMode = true;
        connectionWire.enabled = true;
    }
    public void EndNodeAttachment(GameObject clicked)
    {
        nodeMode = false;

        To = clicked.GetComponent<LimbBehaviour>();
        clicked.GetComponent<LimbBehaviour>().connectedTo = this;

        Attached = true;
        edgeCollider.enabled = true;
    }
    public void EndNodeAttachment()
    {
        nodeMode = false;

        if (connectionWire != null)
            connectionWire.enabled = false;
    }
    private void Update()
    {
        if (connectionWire.enabled)
        {
            // Both wire ends use a z offset of -0.5 relative to the limb positions.
            connectionWire.SetPosition(0, transform.position - Vector3.forward * .5f);

            if (nodeMode)
            {
                Vector2 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                connectionWire.SetPosition(1, new Vector3(point.x, point.y, -.5f));

            }
            else 
            {
                if (To != null)
                {
                    connectionWire.SetPosition(1, To.transform.position - Vector3.forward * .5f);
                    // Edge collider points are expressed in this limb's local space.
                    Vector2[] points = new Vector2[] { transform.InverseTransformPoint(transform.position - Vector3.forward * .5f), transform.InverseTransformPoint(To.transform.position - Vector3.forward * .5f) };
                    edgeCollider.points = points;
                }
                else
                    if (Attached)
                {
                    Destroy();
                }
            }
        }

        // Removes a connection that never got a target once the mouse button is neither held nor
        // just released. Skipping the release frame leaves UnClicked a chance to attach it first.
        if (To == null && !Input.GetMouseButton(0) && !Input.GetMouseButtonUp(0))
        {
            EndNodeAttachment();
            From.Connections.Remove(this);
            Destroy();
        }
    }

    /// <summary>
    /// Deletes the wire object, takes this out of the source limb's list, then removes the
    /// component. Destroy(this) resolves to Object.Destroy because of its argument.
    /// </summary>
    public void Destroy()
    {
        Destroy(connectionWire.gameObject);
        From.Connections.Remove(this);
        Attached = false;
        Destroy(this);
    }

    /// <summary>
    /// Clicks on the connection itself do nothing.
    /// </summary>
    public void Clicked()
    {
    }

    public void UnClicked()
    {
    }
}
