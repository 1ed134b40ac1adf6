// Engine stand-in: UI on a screen-space canvas in pixels, events, and the event system that sends
// pointer down, up, click, exit, drag and end drag to the handler under a finger.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>position is the element's centre in screen pixels; anchoredPosition3D is its offset in its parent.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        public Vector3 anchoredPosition3D { set => localPosition = value; }

        internal bool Contains(Vector2 point)
        {
            Vector3 p = position;
            // Hit-tests a rectangle sizeDelta wide and high around position, ignoring rotation and
            // scale. In Unity, sizeDelta equals the rect's size only when the anchors meet at one
            // point.
            return Math.Abs(point.x - p.x) <= sizeDelta.x / 2 && Math.Abs(point.y - p.y) <= sizeDelta.y / 2;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in calls.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public enum EventTriggerType { Drag, EndDrag }

    /// <summary>Calls its entries' callbacks on drag and end drag.</summary>
    public class EventTrigger : MonoBehaviour, IDragHandler, IEndDragHandler
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        void Execute(EventTriggerType id, BaseEventData data) { foreach (Entry e in triggers) if (e.eventID == id) e.callback.Invoke(data); }
        public void OnDrag(PointerEventData eventData) => Execute(EventTriggerType.Drag, eventData);
        public void OnEndDrag(PointerEventData eventData) => Execute(EventTriggerType.EndDrag, eventData);
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; internal set; }

        class Pointer
        {
            public GameObject down, click, drag;
            public bool dragging, exited;
        }

        readonly Dictionary<int, Pointer> pointers = new Dictionary<int, Pointer>();

        void OnEnable() => current = this;

        /// <summary>Enabled Images and Texts under the point, front-most first, then colliders along Camera.main's ray, nearest first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            var ui = new List<GameObject>();
            foreach (GameObject go in Engine.objects)
                if (go.transform.parent == null) CollectUI(go, eventData.position, ui);
            ui.Reverse();
            foreach (GameObject go in ui) raycastResults.Add(new RaycastResult { gameObject = go });
            // Colliders are hit through Camera.main with no further setup, whereas in Unity 3D
            // objects get pointer events only through a PhysicsRaycaster on a camera.
            Camera camera = Camera.main;
            if (camera == null) return;
            foreach (RaycastHit hit in Physics.All(Physics.Prepare(), camera.ScreenPointToRay(eventData.position)))
                raycastResults.Add(new RaycastResult { gameObject = hit.collider.gameObject });
        }

        static void CollectUI(GameObject go, Vector2 point, List<GameObject> hits)
        {
            if (!go.active) return;
            // Any enabled Graphic counts as a target, whereas Unity also requires raycastTarget
            // and a GraphicRaycaster on the graphic's canvas.
            if (go.transform is RectTransform rect && go.GetComponent<UI.Graphic>() is UI.Graphic g && g.enabled && rect.Contains(point)) hits.Add(go);
            foreach (Transform child in go.transform.children) CollectUI(child.gameObject, point, hits);
        }

        static GameObject Handler<T>(GameObject go) where T : class
        {
            for (Transform t = go?.transform; t != null; t = t.parent)
                foreach (Component c in t.gameObject.components)
                    if (c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)) return t.gameObject;
            return null;
        }

        static void Execute<T>(GameObject go, Action<T> call) where T : class
        {
            if (go == null) return;
            foreach (Component c in go.components.ToArray())
                if (c is T handler && (!(c is Behaviour b) || b.isActiveAndEnabled))
                {
                    try { call(handler); }
                    catch (Exception e) { Engine.Report(c.GetType().Name + " event", e); }
                }
        }

        static bool Under(GameObject target, GameObject go)
        {
            for (Transform t = target?.transform; t != null; t = t.parent)
                if (t.gameObject == go) return true;
            return false;
        }

        internal void Process()
        {
            if (!isActiveAndEnabled) return;
            foreach (Touch touch in Input.touches)
            {
                var data = new PointerEventData(this) { position = touch.position };
                var results = new List<RaycastResult>();
                RaycastAll(data, results);
                GameObject target = results.Count > 0 ? results[0].gameObject : null;
                pointers.TryGetValue(touch.fingerId, out Pointer p);
                if (touch.phase == TouchPhase.Began)
                {
                    pointers[touch.fingerId] = p = new Pointer { down = Handler<IPointerDownHandler>(target), click = Handler<IPointerClickHandler>(target), drag = Handler<IDragHandler>(target) };
                    Execute<IPointerDownHandler>(p.down, h => h.OnPointerDown(data));
                    continue;
                }
                if (p == null) continue;
                // Any Moved phase starts a drag. Unity waits until the finger passes the event
                // system's pixel drag threshold and first sends begin drag, which this stub never
                // sends.
                if (touch.phase == TouchPhase.Moved && p.drag != null)
                {
                    p.dragging = true;
                    Execute<IDragHandler>(p.drag, h => h.OnDrag(data));
                }
                bool ended = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
                if (ended)
                {
                    Execute<IPointerUpHandler>(p.down, h => h.OnPointerUp(data));
                    if (!p.dragging && p.click != null && Under(target, p.click)) Execute<IPointerClickHandler>(p.click, h => h.OnPointerClick(data));
                    if (p.dragging) Execute<IEndDragHandler>(p.drag, h => h.OnEndDrag(data));
                    pointers.Remove(touch.fingerId);
                }
                if (!p.exited && p.down != null && (ended || !Under(target, p.down)))
                {
                    p.exited = true;
                    Execute<IPointerExitHandler>(p.down, h => h.OnPointerExit(data));
                }
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable) onClick.Invoke();
        }
    }

    /// <summary>A click flips isOn; a change fires onValueChanged.</summary>
    public class Toggle : Selectable, IPointerClickHandler
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        bool on;

        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable) isOn = !isOn;
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
        }

        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        int selected;

        public int value
        {
            get => selected;
            set
            {
                // Any integer is stored and reported, whereas Unity clamps the value to the range
                // of option indices.
                if (selected == value) return;
                selected = value;
                onValueChanged.Invoke(value);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            selected = 0;
        }

        public void AddOptions(List<string> texts) => texts.ForEach(t => options.Add(new OptionData { text = t }));
    }

    public class InputField : Selectable
    {
        public string text = "";
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
    }

    public class Scrollbar : Selectable
    {
        public float value;
    }

    public class ScrollRect : UIBehaviour { }

    /// <summary>Lays its active children out in cells, constraintCount to a row, from its top left.</summary>
    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        public int constraintCount = 2;

        internal static void LayoutAll()
        {
            foreach (GameObject go in Engine.objects)
                if (go.GetComponent<GridLayoutGroup>() is GridLayoutGroup grid && grid.isActiveAndEnabled) grid.Layout();
        }

        /// <summary>
        /// Always lays children out in fixed columns from the top left, with no padding or
        /// alignment. Unity's GridLayoutGroup uses a flexible constraint by default and honours its
        /// start corner and child alignment.
        /// </summary>
        void Layout()
        {
            RectTransform rect = rectTransform;
            Vector3 corner = rect.position + new Vector3(-rect.sizeDelta.x / 2, rect.sizeDelta.y / 2, 0);
            int i = 0;
            foreach (Transform child in rect.children)
            {
                if (!child.gameObject.activeSelf) continue;
                int column = i % constraintCount, row = i++ / constraintCount;
                child.position = corner + new Vector3(cellSize.x / 2 + column * (cellSize.x + spacing.x), -cellSize.y / 2 - row * (cellSize.y + spacing.y), 0);
                ((RectTransform)child).sizeDelta = cellSize;
            }
        }

        RectTransform rectTransform => transform as RectTransform;
    }
}
