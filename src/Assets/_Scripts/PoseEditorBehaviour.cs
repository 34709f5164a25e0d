/*
 * Toggles a pose-editing mode. Entering it hides every object in WORLD and builds a physics copy
 * of each limb in Global.limbsInWorld, with hinge joints that mirror the limbs' own joints.
 * Leaving it shows WORLD again and removes the copies. PoseLimb maps each limb to its copy: it is
 * filled on begin and cleared on stop. Begin and stop must therefore alternate, which OnBtnPress
 * ensures through isEditing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PoseEditorBehaviour : MonoBehaviour
{
    private bool isEditing = false;

    public List<GameObject> WORLD = new List<GameObject>();
    /// <summary>
    /// Maps each limb to its copy; Add throws if the same limb is added twice, for example if it
    /// appears twice in limbsInWorld.
    /// </summary>
    private Dictionary<LimbBehaviour, GameObject> PoseLimb = new Dictionary<LimbBehaviour, GameObject>();
    public void OnBtnPress()
    {
        isEditing = !isEditing;
        if (isEditing) { BeginPoseEdit(); return; }
        StopPoseEdit();
    }


    private void BeginPoseEdit()
    {
        foreach (GameObject go in WORLD) go.SetActive(false);

        foreach (LimbBehaviour l in Global.limbsInWorld)
        {
            GameObject go = new GameObject("Limb" + l.RoughClassification.ToString().ToLower(), typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(PoseObject));

            go.transform.position = l.transform.position;
            go.transform.rotation = l.transform.rotation;

            go.GetComponent<SpriteRenderer>().sprite = l.SkinSprite;
            go.AddComponent<BoxCollider2D>();
            // With no gravity and very high drag, a copy stops almost at once when no force acts
            // on it, so a pose stays where it is left.
            go.GetComponent<Rigidbody2D>().gravityScale = 0;

            go.GetComponent<Rigidbody2D>().drag = 100;
            go.GetComponent<Rigidbody2D>().angularDrag = 100;
            go.GetComponent<Rigidbody2D>().mass = .05f;

            PoseLimb.Add(l, go);
        }

        // Joints are added in this second pass because connectedBody needs the copy of another
        // limb, which must already be in PoseLimb; the lookup throws if that limb has no copy.
        foreach (KeyValuePair<LimbBehaviour, GameObject> x in PoseLimb)
        {
            if (x.Key.Joint != null)
            {
                HingeJoint2D joint = x.Value.AddComponent<HingeJoint2D>();
                joint.anchor = x.Key.Joint.anchor;
                // The copies sit exactly where the limbs are, so the connected anchor worked out
                // from current positions matches the original joint.
                joint.autoConfigureConnectedAnchor = true;
                joint.connectedBody = PoseLimb[x.Key.Joint.connectedBody].GetComponent<Rigidbody2D>();
                joint.useLimits = x.Key.UsingLimits;
                joint.limits = new JointAngleLimits2D { min = x.Key.Joint.bodyLimits.x, max = x.Key.Joint.bodyLimits.y };
            }

            // A limb with no connectedTo becomes kinematic, so forces do not move it and it stays
            // fixed while the others are dragged.
            if (x.Key.connectedTo == null)
            {
                x.Value.GetComponent<Rigidbody2D>().isKinematic = true;
            }
        }
    }

    private void StopPoseEdit()
    {
        foreach (GameObject go in WORLD) go.SetActive(true);


        foreach (var v in PoseLimb)
        {
            // The sprite is hidden at once, while the object itself is destroyed 0.05 s later.
            v.Value.GetComponent<SpriteRenderer>().enabled = false;
            Destroy(v.Value, .05f);
        }
        // Clearing lets the next BeginPoseEdit add the same limbs again without duplicate-key
        // errors.
        PoseLimb.Clear();

    }
}
