// The start: what the Unity scene and its prefabs hold, built in code (Unity would load them from its
// .unity and .prefab files). Missing art is a blank placeholder sprite.
using System;
using System.IO;
using SimpleFileBrowser;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the starting scene in code and passes it to Engine.Load, which runs Build with
/// Engine.loading set and then wakes the active roots. Build makes the camera, the Global and World
/// roots, and canvas buttons whose behaviour sits on the button itself and is wired to its onClick
/// as a persistent listener. The managers on Global receive their UI parts through public fields.
/// Templates go through Engine.MakeAsset, which takes them out of the scene roots and, when given a
/// name, registers them as resources. The placeholder is made first because SpriteObject assigns
/// it.
/// </summary>
public static class MainScene
{
    static Sprite placeholder;

    public static void Load()
    {
        Engine.Load(Build);
    }

    static void Build()
    {
        // The texture is 8 by 8 pixels at 35 pixels per unit, with a centred pivot. So every
        // placeholder sprite spans 8/35 ≈ 0.23 world units each way, from about -0.11 to 0.11
        // around its object.
        placeholder = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f), 35);

        // The MainCamera tag is what Camera.main looks for, and the host's move command uses
        // Camera.main.
        var camera = new GameObject("Main Camera", typeof(Camera), typeof(CameraMovementBehaviour)) { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 0, -10);
        // An orthographic size of 2 shows 4 world units from bottom to top, seen from z -10.
        camera.GetComponent<Camera>().orthographicSize = 2;
        var global = new GameObject("Global");
        var world = new GameObject("World");
        var backdrop = new GameObject("Backdrop").AddComponent<Loop>();
        backdrop.Mat = new Material { name = "Backdrop" };
        backdrop.Cam = camera.GetComponent<Camera>();

        var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
        // One ToolButton per tool, named after the enum value, so the host can `press Drag`,
        // `press Node` or `press Joint`.
        foreach (var tool in new[] { ToolbarBehaviour.Tools.Drag, ToolbarBehaviour.Tools.Node, ToolbarBehaviour.Tools.Joint })
            CanvasButton<ToolButton>(tool.ToString(), canvas).tool = tool;

        var import = CanvasButton<ImportSprite>("Import", canvas);
        import.newPath = string.Empty;
        import.UISkin = new UISkin { name = "UISkin" };
        import.DamageTexture = new Texture2D(80, 80) { name = "DamageTexture" };
        import.Prefab = new GameObject("LimbEntry", typeof(RectTransform), typeof(Image), typeof(LimbUIBehaviour));
        // MakeAsset takes the entry out of the scene roots. It is then neither listed by show nor
        // woken at load, and survives only as the value of import.Prefab.
        Engine.MakeAsset(import.Prefab);
        OnClick(import, import.OggPress);

        var export = CanvasButton<ExportBehaviour>("Export", canvas);
        export.Name = string.Empty;
        // ExportTemplate.txt must be embedded in this assembly under that manifest name. With no
        // such resource the stream is null, the StreamReader constructor throws, and Load stops
        // there.
        using (var template = new StreamReader(typeof(MainScene).Assembly.GetManifestResourceStream("ExportTemplate.txt")))
            export.text = new TextAsset(template.ReadToEnd()) { name = "ExportTemplate" };
        OnClick(export, export.Export);
        var center = CanvasButton<CenterCamera>("Center", canvas);
        OnClick(center, center.click);
        var view = CanvasButton<ChangeLayerBehaviour>("View", canvas);
        OnClick(view, view.click);
        // Two DisableWireView buttons, Nodes and Hinges, each holding its WireThing value in Wire.
        foreach (var wire in new[] { DisableWireView.WireThing.Nodes, DisableWireView.WireThing.Hinges })
        {
            var hide = CanvasButton<DisableWireView>(wire.ToString(), canvas);
            hide.Wire = wire;
            OnClick(hide, hide.Click);
        }
        var pose = CanvasButton<PoseEditorBehaviour>("Pose", canvas);
        pose.WORLD.Add(world);
        OnClick(pose, pose.OnBtnPress);

        var spawnList = Make("SpawnList", canvas, typeof(RectTransform));
        var layers = global.AddComponent<LayerManager>();
        layers.Background = Make("Background", canvas, typeof(RectTransform), typeof(ContentSizeFitter));
        layers.Default = Make("Default", canvas, typeof(RectTransform), typeof(ContentSizeFitter));
        layers.Foreground = Make("Foreground", canvas, typeof(RectTransform), typeof(ContentSizeFitter));
        layers.UiPrefab = LayerEntryPrefab();

        var popup = global.AddComponent<PopupManager>();
        popup.PopupWindow = Make("PopupWindow", canvas, typeof(RectTransform));
        popup.PopupTitle = Label(popup.PopupWindow, "Title");
        popup.PopupDescription = Label(popup.PopupWindow, "Description");
        popup.PopupInputBox = Make("InputBox", popup.PopupWindow, typeof(RectTransform));
        popup.PopupInputText = Make("PopupInput", popup.PopupInputBox, typeof(RectTransform), typeof(TMP_InputField)).GetComponent<TMP_InputField>();
        // The popup's button sits in a Buttons holder inside the window and gets a Label child for
        // its caption.
        var popupButton = CanvasButton<PopupButton>("PopupButton", Make("Buttons", popup.PopupWindow, typeof(RectTransform)));
        Label(popupButton.gameObject, "Label");
        OnClick(popupButton, popupButton.ButtonGoBuuuuurrrr);
        popup.PopupButton = popupButton.gameObject;
        // The popup button, the window and UiBlock start inactive. Engine.Load wakes only active
        // objects, so their behaviours get no Awake at load.
        popup.PopupButton.SetActive(false);
        popup.PopupWindow.SetActive(false);
        popup.UiBlock = Make("UiBlock", canvas, typeof(RectTransform), typeof(Image));
        popup.UiBlock.SetActive(false);

        var menu = global.AddComponent<ContextMenuBehaviour>();
        menu.MenuTransform = Make("Menu", canvas, typeof(RectTransform)).transform;
        menu.canvasRect = canvas.GetComponent<RectTransform>();
        var contextButton = new GameObject("ContextButton", typeof(RectTransform), typeof(Button), typeof(ContextButton)).GetComponent<ContextButton>();
        Label(contextButton.gameObject, "Label");
        // The persistent listener points at this template's ContextButton. When Engine.Clone
        // copies the template, Remap clones onClick with the object map, so each copy calls its
        // own ContextButton.
        OnClick(contextButton, contextButton.Clicked);
        menu.ButtonPrefab = contextButton.gameObject;
        Engine.MakeAsset(menu.ButtonPrefab);

        global.AddComponent<Global>().cam = camera.GetComponent<Camera>();
        global.AddComponent<ClickBehaviour>();
        var toolbar = global.AddComponent<ToolbarBehaviour>();
        toolbar.world = world;
        toolbar.SpawnList = spawnList;
        global.AddComponent<EventSystem>();

        // The resource templates come last. Each is removed from the roots before Build returns,
        // so none reaches the wake-up in Engine.Load.
        ResourcePrefabs();
    }

    /// <summary>
    /// Builds the LayerEntry template: a LimbName label, Eye, Up and Down buttons, and an Order
    /// input field. All of them are wired through persistent listeners to the LayerSprite on the
    /// entry, so copies made by Engine.Clone call their own LayerSprite.
    /// </summary>
    static GameObject LayerEntryPrefab()
    {
        var entry = new GameObject("LayerEntry", typeof(RectTransform), typeof(LayerSprite));
        var layer = entry.GetComponent<LayerSprite>();
        layer.LimbName = Label(entry, "LimbName");
        // CanvasButton<Button> returns the Button the helper has just added, so no second Button
        // goes on the object.
        var eye = CanvasButton<Button>("Eye", entry);
        layer.VisImage = Label(eye.gameObject, "VisImage");
        OnClick(eye, layer.SetAsVisible);
        OnClick(CanvasButton<Button>("Up", entry), layer.UpLayer);
        OnClick(CanvasButton<Button>("Down", entry), layer.DownLayer);
        layer.SortingLayerOrder = Make("Order", entry, typeof(RectTransform), typeof(TMP_InputField)).GetComponent<TMP_InputField>();
        layer.SortingLayerOrder.onEndEdit.AddPersistentListener(layer.ChangedInput);
        Engine.MakeAsset(entry);
        return entry;
    }

    static void ResourcePrefabs()
    {
        var nodeWire = new GameObject("NodeLineRenderer", typeof(LineRenderer), typeof(EdgeCollider2D), typeof(GeneralObjectBehaviour)) { layer = 8 };
        WireCollider(nodeWire);
        Engine.MakeAsset(nodeWire, "NodeLineRenderer");

        var grip = SpriteObject("grip", null);
        grip.AddComponent<GripLocation>();
        grip.AddComponent<BoxCollider2D>();
        Engine.MakeAsset(grip, "grip");

        var vital = new GameObject("Vital Part Parent", typeof(VitalPart), typeof(BoxCollider2D));
        var part = vital.GetComponent<VitalPart>();
        part.boxCollider2D = vital.GetComponent<BoxCollider2D>();
        part.SelectionArea = SpriteObject("SelectionArea", vital).GetComponent<SpriteRenderer>();
        // The two corner handles start at (-0.1, -0.1) and (0.1, 0.1), 0.1 in front of the parent
        // on z. Each gets Draggable and a BoxCollider2D.
        part.FirstPoint = Handle("FirstPoint", vital, new Vector3(-0.1f, -0.1f, -0.1f), typeof(Draggable));
        part.SecondPoint = Handle("SecondPoint", vital, new Vector3(0.1f, 0.1f, -0.1f), typeof(Draggable));
        Engine.MakeAsset(vital, "Vital Part Parent");

        var hinge = new GameObject("HingeWire", typeof(LineRendererUpdater), typeof(LineRenderer), typeof(EdgeCollider2D), typeof(GeneralObjectBehaviour)) { layer = 8 };
        var updater = hinge.GetComponent<LineRendererUpdater>();
        updater.line = hinge.GetComponent<LineRenderer>();
        updater.edge = WireCollider(hinge);
        updater.From = Make("From", hinge).transform;
        updater.To = Make("To", hinge).transform;
        // HingeLimits is a child of From, so its pivots and rotator handles move with the wire's
        // start point.
        var limits = Make("HingeLimits", updater.From.gameObject, typeof(HingeLimits)).GetComponent<HingeLimits>();
        // The loop runs twice. true builds TopPivot/Top and stores its collider in limits.Top;
        // false builds BottomPivot/Bottom for limits.Bottom; X records which of the two a rotator
        // is.
        foreach (bool top in new[] { true, false })
        {
            var pivot = Make(top ? "TopPivot" : "BottomPivot", limits.gameObject);
            var rotator = Handle(top ? "Top" : "Bottom", pivot, new Vector3(0, 0.3f, 0), typeof(LimitRotator)).GetComponent<LimitRotator>();
            rotator.axis = limits;
            rotator.center = limits.transform;
            rotator.X = top;
            if (top) limits.Top = rotator.GetComponent<BoxCollider2D>(); else limits.Bottom = rotator.GetComponent<BoxCollider2D>();
        }
        Engine.MakeAsset(hinge, "HingeWire");
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps the new object's local position, rotation and
    /// scale at their defaults under the parent.
    /// </summary>
    static GameObject Make(string name, GameObject parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// When T is already on the object, as Button or RectTransform are, that component is returned;
    /// otherwise T is added next to the Button.
    /// </summary>
    static T CanvasButton<T>(string name, GameObject parent) where T : Component
    {
        var button = Make(name, parent, typeof(RectTransform), typeof(Button));
        return button.GetComponent<T>() ?? button.AddComponent<T>();
    }

    /// <summary>
    /// Assumes the component's object carries a Button, as every CanvasButton object does.
    /// </summary>
    static void OnClick(Component button, UnityAction call)
    {
        button.GetComponent<Button>().onClick.AddPersistentListener(call);
    }

    static TextMeshProUGUI Label(GameObject parent, string name)
    {
        return Make(name, parent, typeof(RectTransform), typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// With no parent the sprite object becomes a scene root. Either way it shows the shared
    /// placeholder.
    /// </summary>
    static GameObject SpriteObject(string name, GameObject parent)
    {
        var go = parent ? Make(name, parent, typeof(SpriteRenderer)) : new GameObject(name, typeof(SpriteRenderer));
        go.GetComponent<SpriteRenderer>().sprite = placeholder;
        return go;
    }

    /// <summary>
    /// Makes a placeholder sprite object at localPosition under parent, adds the given behaviour
    /// and a BoxCollider2D, and returns the transform, which is what the callers store.
    /// </summary>
    static Transform Handle(string name, GameObject parent, Vector3 localPosition, Type behaviour)
    {
        var handle = SpriteObject(name, parent);
        handle.transform.localPosition = localPosition;
        handle.AddComponent(behaviour);
        handle.AddComponent<BoxCollider2D>();
        return handle.transform;
    }

    /// <summary>
    /// Uses the object's existing EdgeCollider2D, so the object must already carry one, as both
    /// wire templates do.
    /// </summary>
    static EdgeCollider2D WireCollider(GameObject wire)
    {
        var edge = wire.GetComponent<EdgeCollider2D>();
        edge.edgeRadius = 0.05f;
        edge.enabled = false;
        return edge;
    }
}
