/*
 * Holds the three sorting-layer panels and the row prefab for the layer list; Instance is assigned
 * in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class LayerManager : MonoBehaviour
{
    public static LayerManager Instance;
    public GameObject Background;
    public GameObject Default;
    public GameObject Foreground;
    [Header("Hi Dana, no head")]
    public GameObject UiPrefab;
    public void Start()
    {
        Instance = this;
    }
}
