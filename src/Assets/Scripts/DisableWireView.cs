/*
 * Toggles the visibility of one kind of wire, chosen by Wire. Hinge lines are deactivated as whole
 * objects. Node connections keep their objects but lose their edge collider and line renderer, so
 * they can be neither seen nor hit. The static lists are shared by every instance. Each instance
 * keeps its own hidden flag, which starts false, so its first click hides.
 */
using System.Collections.Generic;
using UnityEngine;

public class DisableWireView : MonoBehaviour
{
    bool hidden;
    public static List<NodeConnection> nodes = new List<NodeConnection>();
    public static List<LineRendererUpdater> hinges = new List<LineRendererUpdater>();

    public WireThing Wire;
    public enum WireThing
    {
        Nodes,
        Hinges
    }

    public void Click()
    {
        if (!hidden)
        {
            if (Wire == WireThing.Hinges)
            {
                foreach(var item in hinges)
                {
                    item.gameObject.SetActive(false);
                }
            }
            else
            {
                foreach (var item in nodes)
                {
                    item.edgeCollider.enabled = false;
                    item.edgeCollider.gameObject.GetComponent<LineRenderer>().enabled = false;
                }
            }
        }
        else
        {
            if (Wire == WireThing.Hinges)
            {
                foreach (var item in hinges)
                {
                    item.gameObject.SetActive(true);
                }
            }
            else
            {

                foreach (var item in nodes)
                {
                    item.edgeCollider.enabled = true;
                    item.edgeCollider.gameObject.GetComponent<LineRenderer>().enabled = true;
                }
            }
        }
        hidden = !hidden;
    }

}
