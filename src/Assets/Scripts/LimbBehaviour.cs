/*
 * Lets the user edit a placed limb with the mouse. Pressing on it does one of three things, chosen
 * by the current toolbar tool: it starts a drag, starts a node connection, or starts a hinge line.
 * Releasing finishes that action by raycasting under the mouse for another limb. Start registers
 * context-menu actions on the sibling GeneralObjectBehaviour and adds the limb to
 * Global.limbsInWorld, and OnDestroy undoes both. Update moves and rotates a dragged limb, keeps
 * the hinge line drawn between its two anchors, drops the joint once its partner is gone, and sets
 * z from the sprite's sorting layer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
public class LimbBehaviour : MonoBehaviour, IClickable
{
    /// <summary>
    /// Coarse role of the limb, set in the inspector or through the "Change Limb Type" menu.
    /// </summary>
    public enum BodyPart
    {
        Head,
        Torso,
        Legs,
        Arms,
    }
    public BodyPart RoughClassification;
    /// <summary>
    /// Connections started from this limb. Each is a NodeConnection added to this same GameObject
    /// in Clicked, and it is removed when the release lands on no limb or on an already linked
    /// pair, or by NodeConnection itself.
    /// </summary>
    public List<NodeConnection> Connections = new List<NodeConnection>();

    public Sprite SkinSprite;
    public Sprite FleshSprite;
    public Sprite BoneSprite;
    public Sprite DamSprite;

    /// <summary>
    /// The one hinge this limb owns. It stays null until a Joint-tool release lands on another
    /// limb, and goes back to null when the partner is destroyed or the hinge line's Delete action
    /// runs.
    /// </summary>
    public HingeWire Joint;
    /// <summary>
    /// Set by NodeConnection.EndNodeAttachment on the limb a connection ends at, so it holds the
    /// latest connection pointing here.
    /// </summary>
    public NodeConnection connectedTo;
    /// <summary>
    /// Connection created by the latest Node-tool press; UnClicked either completes it or discards
    /// it.
    /// </summary>
    private NodeConnection prevConnect;
    private bool drag = false;
    private bool attachingStuff;
    /// <summary>
    /// HingeWire prefab instance parented to this limb. It is drawn while attaching and after, and
    /// destroyed when the attach fails or the partner disappears.
    /// </summary>
    private GameObject hingeView;
    /// <summary>
    /// Unsnapped z angle that accumulates while Shift+A/D is held, so the 45-degree snapped
    /// rotation can advance through many small per-frame steps.
    /// </summary>
    public float est = 0;

    public bool UsingLimits = true;
    /// <summary>
    /// Press point in this limb's local space, later used as the joint's anchor so it follows the
    /// limb's movement and rotation.
    /// </summary>
    Vector2 hingeAnchor;
    public bool jointAdded;
    /// <summary>
    /// Offset from the mouse to the limb at press time, so the grab point stays under the cursor
    /// instead of the limb jumping to it.
    /// </summary>
    Vector2 localOffset;
    public GripLocation Grip;
    public bool Flipped;
    public LayerSprite LayerSprite;

    public float BaseStrength = 8.5f;
    /// <summary>
    /// Builds the context-menu actions. Each action receives the GameObject the menu was opened on,
    /// but most of them change this component's own fields. The method relies on a
    /// GeneralObjectBehaviour on the same object.
    /// </summary>
    private void Start()
    {
        ContextMenuButton Button = new ContextMenuButton { Title = "Delete" };
        Button.act = new UnityAction<GameObject>(x => Destroy(x));
        gameObject.GetComponent<GeneralObjectBehaviour>().buttons.Add(Button);
        ContextMenuButton Button2 = new ContextMenuButton { Title = "Add Grip" };
        Button2.act = new UnityAction<GameObject>(x => {
            // Allows one grip per limb. A destroyed grip compares equal to null under Unity's
            // object comparison, so a new grip can be added after the old one is gone.
            if (Grip == null)
            {
                GameObject Grip = Instantiate(Resources.Load<GameObject>("grip"));
                Grip.GetComponent<GripLocation>().attachedLimb = this;
                this.Grip = Grip.GetComponent<GripLocation>();
            }
        });
        gameObject.GetComponent<GeneralObjectBehaviour>().buttons.Add(Button2);
        ContextMenuButton Button3 = new ContextMenuButton { Title = "Add Vital Part" };
        Button3.act = new UnityAction<GameObject>(x => {
            // Each press adds another vital part as a child at local z -2 and records it in
            // VitalParts.
            GameObject VitalPart = Instantiate(Resources.Load<GameObject>("Vital Part Parent"));
            VitalPart.transform.SetParent(transform);
            VitalPart.transform.localPosition = new Vector3(0,0,-2);
            VitalPart.GetComponent<VitalPart>().AttachedLimb = this;
            VitalParts.Add(VitalPart.GetComponent<VitalPart>());
        });
        gameObject.GetComponent<GeneralObjectBehaviour>().buttons.Add(Button3);
        ContextMenuButton Button4 = new ContextMenuButton { Title = "Toggle Limits" };
        Button4.act = new UnityAction<GameObject>(x => UsingLimits = !UsingLimits);
        gameObject.GetComponent<GeneralObjectBehaviour>().buttons.Add(Button4);
        ContextMenuButton Button5 = new ContextMenuButton { Title = "Flip Test" };
        Button5.act = new UnityAction<GameObject>(x =>
        {
            // Flipped is set after the first use, so Extens.CreateFlippedLimb runs at most once
            // per limb.
            if (!Flipped)
            {
                Extens.CreateFlippedLimb(SkinSprite, FleshSprite, BoneSprite, DamSprite);
                Flipped = true;
            }
            });
        gameObject.GetComponent<GeneralObjectBehaviour>().buttons.Add(Button5);
        ContextMenuButton Button6 = new ContextMenuButton { Title = "Change Limb Type" };
        Button6.act = new UnityAction<GameObject>(x => {
            // Each option writes to the LimbBehaviour on the menu's target object, not through
            // this instance's fields.
            PopupManager.Popup("Change Limb Type", "Change the type of limb that this selected limb will act as.", new PopupSetting[]
            {
                new PopupSetting{ButtonText = "Head", action = new UnityAction(() => { x.GetComponent<LimbBehaviour>().RoughClassification = BodyPart.Head; }) },
                new PopupSetting{ButtonText = "Torso", action = new UnityAction(() => { x.GetComponent<LimbBehaviour>().RoughClassification = BodyPart.Torso; }) },
                new PopupSetting{ButtonText = "Arms", action = new UnityAction(() => { x.GetComponent<LimbBehaviour>().RoughClassification = BodyPart.Arms; })},
                new PopupSetting{ButtonText = "Legs", action = new UnityAction(() => { x.GetComponent<LimbBehaviour>().RoughClassification = BodyPart.Legs; })},
            });
        });
        gameObject.GetComponent<GeneralObjectBehaviour>().buttons.Add(Button6);
        ContextMenuButton Button7 = new ContextMenuButton { Title = "Limb Properties" };
        Button7.act = new UnityAction<GameObject>(x =>
        {
            // Two-level popup. Picking a property opens a text input whose Set button parses the
            // typed value with the invariant culture, so "1.5" reads the same on any system
            // locale. Text that is not a number makes float.Parse throw, and the field keeps its
            // old value.
            PopupManager.Popup("Set Limb Property", "Select Limb Property To Edit", new PopupSetting[]
           {
                new PopupSetting{ButtonText = "Health", action = new UnityAction(() => {
                    PopupManager.PopupInput("Health", new PopupSetting[]
                {
                    new PopupSetting{ButtonText = "Set", action = new UnityAction(() => {Health = float.Parse(PopupManager.Instance.PopupInputText.text, System.Globalization.CultureInfo.InvariantCulture); }) },
                });
                 })},
                new PopupSetting{ButtonText = "Strength", action = new UnityAction(() => {
                    PopupManager.PopupInput("Strength", new PopupSetting[]
                {
                    new PopupSetting{ButtonText = "Set", action = new UnityAction(() => {BaseStrength = float.Parse(PopupManager.Instance.PopupInputText.text, System.Globalization.CultureInfo.InvariantCulture); }) },
                });
                 })},
                new PopupSetting{ButtonText = "BloodStrengthRatio", action = new UnityAction(() => {
                    PopupManager.PopupInput("BloodStrengthRatio", new PopupSetting[]
                {
                    new PopupSetting{ButtonText = "Set", action = new UnityAction(() => {BloodMuscleStrengthRatio = float.Parse(PopupManager.Instance.PopupInputText.text, System.Globalization.CultureInfo.InvariantCulture); }) },
                });
                 })},
                new PopupSetting{ButtonText = "BreakingThreshold", action = new UnityAction(() => {
                    PopupManager.PopupInput("BreakingThreshold", new PopupSetting[]
                {
                    new PopupSetting{ButtonText = "Set", action = new UnityAction(() => {BreakingThreshold = float.Parse(PopupManager.Instance.PopupInputText.text, System.Globalization.CultureInfo.InvariantCulture); }) },
                });
                 })},
                new PopupSetting{ButtonText = "FakeUprightForce", action = new UnityAction(() => {
                    PopupManager.PopupInput("FakeUprightForce", new PopupSetting[]
                {
                    new PopupSetting{ButtonText = "Set", action = new UnityAction(() => {FakeUprightForce = float.Parse(PopupManager.Instance.PopupInputText.text, System.Globalization.CultureInfo.InvariantCulture); }) },
                });
                 })},
                new PopupSetting{ButtonText = "Vitality", action = new UnityAction(() => {
                    PopupManager.PopupInput("Vitality", new PopupSetting[]
                {
                    new PopupSetting{ButtonText = "Set", action = new UnityAction(() => {Vitality = float.Parse(PopupManager.Instance.PopupInputText.text, System.Globalization.CultureInfo.InvariantCulture); }) },
                });
                 })},
           });
        });
        gameObject.GetComponent<GeneralObjectBehaviour>().buttons.Add(Button7);
        // Paired with the removal in OnDestroy.
        Global.limbsInWorld.Add(this);
    }




    /// <summary>
    /// Also removes the limb's entry in the layer list, then runs Global.FixTrashUiSystem through
    /// Global.Main. A coroutine started on this object would stop once it is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if (LayerSprite != null)
        {
            Destroy(LayerSprite.gameObject);

            Global.Main.StartCoroutine(Global.FixTrashUiSystem());
        }
        Global.limbsInWorld.Remove(this);
    }

    public void Clicked()
    {
        // Clicks that land on UI are ignored, so using menus doesn't start a drag, connection or
        // hinge.
        if (EventSystem.current.IsPointerOverGameObject())
            return;

        // UnClicked finishes whatever this switch starts, keyed on the same current tool.
        switch (ToolbarBehaviour.currentTool)
        {
            case ToolbarBehaviour.Tools.Drag:
                drag = true;
                localOffset = transform.position - Camera.main.ScreenToWorldPoint(Input.mousePosition);
                break;
            case ToolbarBehaviour.Tools.Node:
                // A fresh NodeConnection per press. AddComponent runs its Awake at once, so From
                // and the wire exist before BeginNodeAttachment is called.
                NodeConnection Connect = gameObject.AddComponent<NodeConnection>();
                Connections.Add(Connect);
                prevConnect = Connect;
                Connect.BeginNodeAttachment();
                break;
            case ToolbarBehaviour.Tools.Joint:
                // A limb holds at most one joint, so pressing while one exists does nothing.
                if (Joint == null)
                {
                    hingeView = Instantiate(Resources.Load<GameObject>("HingeWire"), transform.position, Quaternion.identity);
                    hingeView.transform.SetParent(transform);
                    hingeAnchor = transform.InverseTransformPoint(Global.mousePos);
                    attachingStuff = true;
                }
                break;
        }
    }

    void Update()
    {
        if (drag)
        {
            // Global.mousePos plus the press offset keeps the grabbed point under the cursor.
            transform.position = Global.mousePos + localOffset;

            if (Input.GetKey(KeyCode.LeftShift))
            {
                // Holding LeftShift snaps the position to the Global.pixelSize grid.
                transform.position = new Vector2(Snapping.Snap(transform.position.x, Global.pixelSize), Snapping.Snap(transform.position.y, Global.pixelSize));
            }
            
            if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.D))
            {
                // A or D without Shift rotates freely at 60 degrees per second, positive
                // (counter-clockwise) for A and negative for D. With Shift held, the snapped
                // branch below takes over.
                if (!Input.GetKey(KeyCode.LeftShift))
                    transform.rotation *= Quaternion.Euler(0, 0, Time.deltaTime * (Input.GetKey(KeyCode.A) ? 360 / 6 : -360 / 6));
            }

            if (Input.GetKey(KeyCode.LeftShift) && (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.D)))
            {
                // With Shift, est moves at 120 degrees per second and the shown angle is
                // Snapping.Snap(est, 45). The visible rotation changes only when est crosses a
                // snapping boundary.
                est += Time.deltaTime * (Input.GetKey(KeyCode.A) ? 360 / 3 : -360 / 3);
                transform.rotation = Quaternion.Euler(0, 0, Snapping.Snap(est, 45));
            }
            else
            {
                // Keeps est equal to the real angle, so a Shift rotation starts from the current
                // orientation.
                est = transform.eulerAngles.z;
            }
        }

        // While a hinge is being drawn, the line runs from this limb's anchor to the mouse.
        if (attachingStuff)
        {
            hingeView.GetComponent<LineRendererUpdater>().From.position = transform.TransformPoint(hingeAnchor);
            hingeView.GetComponent<LineRendererUpdater>().To.position = Global.mousePos;
        }

        if (Joint != null)
        {
            // Unity's null check is true once the partner limb is destroyed, so the joint and its
            // line are dropped. The return skips the z update for this frame.
            if (Joint.connectedBody == null)
            {
                Joint = null;
                jointAdded = false;
                Destroy(hingeView);
                return;
            }
            else
            {
                // The anchor is stored locally and converted back to world space each frame, so
                // the line follows both limbs. Its From end is placed at z -5.
                var anchor = transform.TransformPoint(Joint.anchor);
                hingeView.GetComponent<LineRendererUpdater>().From.position = new Vector3(anchor.x, anchor.y, -5);
                hingeView.GetComponent<LineRendererUpdater>().To.position = Joint.connectedBody.transform.TransformPoint(Joint.connectedAnchor);
            }
        }
        // Sets z from the sprite's sorting layer and order: Default uses the order term alone,
        // Foreground adds -0.1, Background adds +0.1. Any other layer name leaves z unchanged.
        switch (gameObject.GetComponent<SpriteRenderer>().sortingLayerName)
        {
            case "Default":
                transform.position = new Vector3(transform.position.x, transform.position.y, -gameObject.GetComponent<SpriteRenderer>().sortingOrder / 1000);
                break;
            case "Foreground":
                transform.position = new Vector3(transform.position.x, transform.position.y, -0.1f - (gameObject.GetComponent<SpriteRenderer>().sortingOrder / 1000));
                break;
            case "Background":
                transform.position = new Vector3(transform.position.x, transform.position.y, 0.1f - (gameObject.GetComponent<SpriteRenderer>().sortingOrder / 1000));
                break;
            default:
                break;
        }
    }

    public void UnClicked()
    {
        // Finishes the action Clicked started for the current tool.
        switch (ToolbarBehaviour.currentTool)
        {
            case ToolbarBehaviour.Tools.Drag:
                drag = false;
                break;
            case ToolbarBehaviour.Tools.Node:
            {
                // Zero-length raycast at the mouse point that ignores the Wire layer, so hinge and
                // node lines don't hide the limb underneath.
                RaycastHit2D hit = Physics2D.Raycast(Global.mousePos, Vector2.zero, 9999, ~(LayerMask.GetMask(new string[] { "Wire" })));

                // The connection is kept only when released on a different limb; otherwise the
                // else branch discards it.
                if (hit.transform != null && hit.transform.gameObject != gameObject && hit.transform.gameObject.GetComponent<LimbBehaviour>() != null)
                {
                    // Rejects a second link between the same pair in either direction. It first
                    // checks this limb's connections to the target, then the target's connections
                    // back here. The pending connection still has a null To, so it never matches
                    // itself.
                    foreach (var item in Connections)
                    {
                        if (item.To != null)
                            if (item.To.gameObject == hit.transform.gameObject)
                            {
                                prevConnect.EndNodeAttachment();
                                Connections.Remove(prevConnect);
                                prevConnect.Destroy();
                                return;
                            }
                            
                    }
                    foreach (var item in hit.transform.gameObject.GetComponent<LimbBehaviour>().Connections)
                    {
                        if (item.To != null)
                            if (item.To.gameObject == gameObject)
                            {
                                prevConnect.EndNodeAttachment();
                                Connections.Remove(prevConnect);
                                prevConnect.Destroy();
                                return;
                            }
                            
                    }
                    // Completes the link. The overload with a target also sets the target's
                    // connectedTo and enables the wire's collider.
                    prevConnect.EndNodeAttachment(hit.transform.gameObject);
                }
                else
                {
                    prevConnect.EndNodeAttachment();
                    Connections.Remove(prevConnect);
                    prevConnect.Destroy();
                }
                break;
            }
            case ToolbarBehaviour.Tools.Joint:
                // Drawing to the mouse stops whatever the outcome.
                attachingStuff = false;
                // When a finished joint already exists, Clicked made no new hinge line, so there
                // is nothing to finish here.
                if (Joint == null || !jointAdded)
                {
                    RaycastHit2D hit = Physics2D.Raycast(Global.mousePos, Vector2.zero, 9999, ~(LayerMask.GetMask(new string[] { "Wire" })));

                    if (hit.transform != null && hit.transform.gameObject != gameObject && hit.transform.gameObject.GetComponent<LimbBehaviour>() != null)
                    {
                        // If the target already hinges onto this limb, a reverse joint would
                        // duplicate it, so the pending line is dropped.
                        if (hit.transform.gameObject.GetComponent<LimbBehaviour>().Joint != null)
                            if (hit.transform.gameObject.GetComponent<LimbBehaviour>().Joint.connectedBody == this)
                            {
                                Destroy(hingeView);
                                return;
                            }
                        // Enabling the collider makes the finished hinge line clickable for its
                        // context menu.
                        hingeView.GetComponent<EdgeCollider2D>().enabled = true;
                        // Both anchors are local: this limb's from the press point, the target's
                        // from the release point.
                        Joint = new HingeWire
                        {
                            anchor = hingeAnchor,
                            connectedAnchor = hit.transform.InverseTransformPoint(Global.mousePos),
                            body = this,
                            connectedBody = hit.transform.gameObject.GetComponent<LimbBehaviour>()
                        };
                        jointAdded = true;
                        // Gives the hinge line's HingeLimits a reference to this limb.
                        hingeView.GetComponentInChildren<HingeLimits>().limb = this;
                    }
                    else
                    {
                        Destroy(hingeView);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Health, Vitality, BaseStrength and the three fields below can all be set through the Limb
    /// Properties popup.
    /// </summary>
    public float Health = 50;

    public float Vitality = 2;
    /// <summary>
    /// Gains one entry per "Add Vital Part" press.
    /// </summary>
    public List<VitalPart> VitalParts = new List<VitalPart>();

    public float BloodMuscleStrengthRatio = 1f;
    public float BreakingThreshold = 4;
    public float FakeUprightForce = .005f;
}
/// <summary>
/// Plain data for one joint. anchor is in body's local space and connectedAnchor in
/// connectedBody's, as set in LimbBehaviour.UnClicked. LimbBehaviour.Update converts both back to
/// world points to draw the line.
/// </summary>
public class HingeWire
{
    public Vector3 anchor;
    public Vector3 connectedAnchor;
    public LimbBehaviour body;
    public LimbBehaviour connectedBody;
    public Vector2 bodyLimits;
}
