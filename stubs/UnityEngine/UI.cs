// Plain stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems),
// own code: the components hold their values (the host prints them); buttons are clicked by the
// host; the event system's raycast hits buttons whose screen rect holds the pointer.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        /// <summary>The calls the inspector wires: a method by name on a target; copied by Instantiate.</summary>
        readonly List<(Object target, string method)> persistent = new List<(Object, string)>();
        readonly List<UnityAction> runtime = new List<UnityAction>();

        public void AddListener(UnityAction call) { runtime.Add(call); }
        /// <summary>For the host: what the inspector's On Click list holds.</summary>
        public void AddPersistentListener(Object target, string method) { persistent.Add((target, method)); }

        public void Invoke()
        {
            foreach ((Object target, string method) in persistent.ToArray())
                if (target) target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public)?.Invoke(target, null);
            foreach (UnityAction call in runtime.ToArray()) call();
        }

        internal UnityEvent CopyPersistent(Func<Object, Object> map)
        {
            UnityEvent copy = (UnityEvent)Activator.CreateInstance(GetType());
            foreach ((Object target, string method) in persistent) copy.persistent.Add((map(target), method));
            return copy;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class PointerEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult { public GameObject gameObject; }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; private set; }
        void OnEnable() { current = this; }

        /// <summary>The active buttons whose rect (screen pixels) holds the position.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            foreach (GameObject go in Engine.SceneObjects())
                if (go.activeInHierarchy && go.GetComponent<UI.Button>() is UI.Button b && b.enabled
                    && go.transform is RectTransform rt && rt.rect.width > 0 && rt.rect.Contains(eventData.position))
                    raycastResults.Add(new RaycastResult { gameObject = go });
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : EventSystems.UIBehaviour { public Color color = Color.white; }
    public class Text : Graphic
    {
        public string text = "";
        public Font font;
    }
    public class Image : Graphic
    {
        public Sprite sprite;
        public Sprite overrideSprite;
    }
    public class Selectable : EventSystems.UIBehaviour { public bool interactable = true; }
    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
    public class LayoutGroup : EventSystems.UIBehaviour
    {
        protected RectTransform rectTransform { get { return transform as RectTransform; } }
    }
    public class GridLayoutGroup : LayoutGroup { public Vector2 cellSize; }
}
