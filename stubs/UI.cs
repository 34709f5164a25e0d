// Stand-in for UnityEngine.Events (UnityEvent with persistent calls that Instantiate copies), UnityEngine.UI,
// UnityEngine.EventSystems (the pointer is over the UI element that the host names), TMPro's text and input
// field, and the namespaces that the project's files name but use nothing from. No layout is computed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        List<(Object target, MethodInfo method)> persistent = new List<(Object, MethodInfo)>();
        protected readonly List<Delegate> calls = new List<Delegate>();

        // A call wired in the scene or a prefab, as the Unity editor stores it.
        public void AddPersistentListener(UnityAction call) => persistent.Add(((Object)call.Target, call.Method));

        internal UnityEventBase Clone(Func<Object, Object> remap)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            copy.persistent = persistent.Select(p => (remap(p.target), p.method)).ToList();
            return copy;
        }

        protected void InvokeAll(params object[] args)
        {
            foreach (var (target, method) in persistent.ToList())
                if (target)
                    Engine.Guard(() => method.Invoke(target, null));
            foreach (var call in calls.ToList())
                Engine.Guard(() => call.DynamicInvoke(args));
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() => InvokeAll();
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) => InvokeAll(arg0);
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ContentSizeFitter : Behaviour { }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;
        void Awake() => current = this;
        public bool IsPointerOverGameObject() => Engine.PointerOver && Engine.PointerOver.activeInHierarchy;
        /// <summary>
        /// Ignores eventData's position and adds at most the one object that the host names, while
        /// Unity adds every UI element hit at that position.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            if (IsPointerOverGameObject())
                raycastResults.Add(new RaycastResult { gameObject = Engine.PointerOver });
        }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position;
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}

namespace UnityEngine.SceneManagement { internal class None { } }
namespace UnityEngine.UIElements { internal class None { } }
namespace UnityEngine.Serialization { internal class None { } }

namespace TMPro
{
    using UnityEngine;

    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class TMP_InputField : Behaviour
    {
        public class SubmitEvent : UnityEvent<string> { }
        public string text = "";
        public SubmitEvent onEndEdit = new SubmitEvent();
    }
}
