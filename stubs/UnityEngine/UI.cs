// Stand-in for Unity UI (UnityEngine.UI) and its event system (UnityEngine.EventSystems): the widgets hold their
// values and fire their events when the host clicks, drags or types; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public abstract partial class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnRectTransformDimensionsChange() { }
        protected virtual void OnValidate() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
        public bool IsDestroyed() { return destroyed; }
    }

    public partial class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
        public bool used { get; private set; }
        public void Use() { used = true; }
    }

    public partial struct RaycastResult { public GameObject gameObject { get; set; } public Vector2 screenPosition { get; set; } }

    public partial class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public int pointerId { get; set; }
        public bool dragging { get; set; }
        public InputButton button { get; set; }
        public Camera pressEventCamera { get; set; }
        public Camera enterEventCamera { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }

    public partial class EventSystem : UIBehaviour
    {
        static EventSystem shared;
        public static EventSystem current
        {
            // A missing EventSystem is created on first read in this stub, unlike Unity, where
            // current is null until one exists.
            get { return shared ?? (shared = new GameObject("EventSystem").AddComponent<EventSystem>()); }
            set { shared = value; }
        }
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) { currentSelectedGameObject = selected; }
        /// <summary>
        /// This overload and the one below always answer false, and RaycastAll leaves the list
        /// untouched, while Unity raycasts the pointer against the UI.
        /// </summary>
        public bool IsPointerOverGameObject() { return false; }
        public bool IsPointerOverGameObject(int pointerId) { return false; }
        public void RaycastAll(PointerEventData eventDataCurrentPosition, List<RaycastResult> raycastResults) { }
    }

    public static partial class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get { return (h, e) => h.OnPointerClick((PointerEventData)e); } }
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get { return (h, e) => h.OnPointerDown((PointerEventData)e); } }
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get { return (h, e) => h.OnPointerUp((PointerEventData)e); } }
        public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag { get { return (h, e) => h.OnInitializePotentialDrag((PointerEventData)e); } }
        public static EventFunction<IBeginDragHandler> beginDragHandler { get { return (h, e) => h.OnBeginDrag((PointerEventData)e); } }
        public static EventFunction<IDragHandler> dragHandler { get { return (h, e) => h.OnDrag((PointerEventData)e); } }
        public static EventFunction<IEndDragHandler> endDragHandler { get { return (h, e) => h.OnEndDrag((PointerEventData)e); } }

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy) return false;
            var handlers = target.components.OfType<T>().Where(h => !(h is Behaviour) || ((Behaviour)(object)h).isActiveAndEnabled).ToArray();
            foreach (var h in handlers) functor(h, eventData);
            return handlers.Length > 0;
        }
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            var handler = GetEventHandler<T>(root);
            if (handler != null) Execute(handler, eventData, callbackFunction);
            return handler;
        }
        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (var t = root == null ? null : root.transform; t != null; t = t.parent)
                if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
            return null;
        }
        /// <summary>
        /// Disabled components also count here, unlike Unity, which counts only active and enabled
        /// handlers. So GetEventHandler may stop at an object on which Execute then calls nothing.
        /// </summary>
        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler { return go.components.OfType<T>().Any(); }
    }
}

namespace UnityEngine.UI
{
    public enum CanvasUpdate { Prelayout, Layout, PostLayout, PreRender, LatePreRender }
    public interface ICanvasElement { void Rebuild(CanvasUpdate executing); Transform transform { get; } void LayoutComplete(); void GraphicUpdateComplete(); bool IsDestroyed(); }
    public interface ILayoutElement { }
    public interface ILayoutController { }
    public interface ILayoutGroup : ILayoutController { }

    public static partial class LayoutUtility
    {
        /// <summary>
        /// Both helpers return sizeDelta, while Unity asks the object's layout elements for their
        /// preferred size.
        /// </summary>
        public static float GetPreferredWidth(RectTransform rect) { return rect.sizeDelta.x; }
        public static float GetPreferredHeight(RectTransform rect) { return rect.sizeDelta.y; }
    }

    public partial struct UIVertex
    {
        public Vector3 position; public Vector3 normal; public Color32 color; public Vector2 uv0; public Vector2 uv1; public Vector4 tangent;
    }
    public partial class VertexHelper : IDisposable
    {
        readonly List<UIVertex> verts = new List<UIVertex>();
        public void Clear() { verts.Clear(); }
        public void Dispose() { }
    }

    public abstract partial class Graphic : UIBehaviour, ICanvasElement
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual Material material { get; set; }
        public virtual Texture mainTexture { get { return null; } }
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void SetNativeSize() { }
        public virtual void Rebuild(CanvasUpdate update) { }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }
        protected virtual void OnPopulateMesh(VertexHelper vh) { }
        // Unity keeps this old mesh hook as an obsolete virtual beside OnPopulateMesh; it is never called.
        [Obsolete("Use OnPopulateMesh instead.")]
        protected virtual void OnFillVBO(List<UIVertex> vbo) { }
    }
    public abstract partial class MaskableGraphic : Graphic { public bool maskable { get; set; } = true; }

    public partial class Text : MaskableGraphic, ILayoutElement
    {
        string value = "";
        public virtual string text { get { return value; } set { this.value = value ?? ""; } }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public float lineSpacing { get; set; } = 1;
        // A plain measure: every character as wide as half the font size, one line per newline.
        public virtual float preferredWidth { get { return text.Split('\n').Max(l => l.Length) * fontSize * 0.5f; } }
        public virtual float preferredHeight { get { return (text.Count(c => c == '\n') + 1) * fontSize * lineSpacing; } }
    }

    public partial class Image : MaskableGraphic, ILayoutElement
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
        float fill = 1f;
        public override Texture mainTexture { get { return sprite == null ? null : sprite.texture; } }
        public float preferredWidth { get { return sprite == null ? 0 : sprite.rect.width; } }
        public float preferredHeight { get { return sprite == null ? 0 : sprite.rect.height; } }
    }

    public partial struct Navigation { public enum Mode { None, Horizontal, Vertical, Automatic, Explicit = 4 } public Mode mode { get; set; } }

    public partial class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
        public Navigation navigation { get; set; }
        public Animator animator { get { return GetComponent<Animator>(); } }
        /// <summary>
        /// Only the nearest CanvasGroup is checked, while Unity also weighs groups further up until
        /// one ignores its parent groups.
        /// </summary>
        public virtual bool IsInteractable() { return interactable && (GetComponentInParent<CanvasGroup>() == null || GetComponentInParent<CanvasGroup>().interactable); }
        public virtual void Select() { EventSystem.current.SetSelectedGameObject(gameObject); }
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
    }

    public partial class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        /// <summary>
        /// Any pointer button clicks here, while Unity's Button and Toggle react only to the left
        /// button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) onClick.Invoke(); }
    }

    public partial class ToggleGroup : UIBehaviour
    {
        readonly List<Toggle> toggles = new List<Toggle>();
        public bool allowSwitchOff { get; set; }
        internal void register(Toggle t) { if (!toggles.Contains(t)) toggles.Add(t); }
        internal void unregister(Toggle t) { toggles.Remove(t); }
        internal void notifyOn(Toggle t) { foreach (var o in toggles.ToArray()) if (o != t && o.isOn) o.isOn = false; }
        public IEnumerable<Toggle> ActiveToggles() { return toggles.Where(t => t.isOn); }
    }

    public partial class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public Graphic graphic { get; set; }
        ToggleGroup groupValue;
        public ToggleGroup group
        {
            get { return groupValue; }
            set { if (groupValue != null) groupValue.unregister(this); groupValue = value; if (value != null) { value.register(this); if (isOnValue) value.notifyOn(this); } }
        }
        bool isOnValue;
        public bool isOn
        {
            get { return isOnValue; }
            set { set(value, true); }
        }
        void set(bool value, bool notify)
        {
            if (isOnValue == value) return;
            if (!value && groupValue != null && !groupValue.allowSwitchOff && groupValue.ActiveToggles().Count() <= 1 && groupValue.ActiveToggles().Contains(this) && notify && clicking) return;
            isOnValue = value;
            // The graphic is switched on or off here, while Unity fades its alpha and leaves it
            // active.
            if (graphic != null) graphic.gameObject.SetActive(value);
            if (value && groupValue != null) groupValue.notifyOn(this);
            if (notify) onValueChanged.Invoke(value);
        }
        bool clicking;
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            clicking = true;
            try { isOn = !isOn; } finally { clicking = false; }
        }
    }

    public partial class InputField : Selectable, IPointerClickHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        string value = "";
        public string text
        {
            get { return value; }
            set
            {
                var v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (this.value == v) return;
                this.value = v;
                if (textComponent != null) textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }
        public Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        public int characterLimit { get; set; }
        /// <summary>
        /// contentType and keyboardType are only stored, while Unity filters the text's characters
        /// by content type.
        /// </summary>
        public ContentType contentType { get; set; }
        public TouchScreenKeyboardType keyboardType { get; set; }
        public bool isFocused { get; private set; }
        public void ActivateInputField() { isFocused = true; }
        public void DeactivateInputField() { isFocused = false; }
        public virtual void OnPointerClick(PointerEventData eventData) { ActivateInputField(); }
        /// <summary>What a finger typing and then leaving the field does.</summary>
        public void type(string typed)
        {
            ActivateInputField();
            text = typed;
            DeactivateInputField();
            onEndEdit.Invoke(text);
        }
    }

    public partial class Slider : Selectable, IDragHandler
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1;
        public bool wholeNumbers { get; set; }
        public Direction direction { get; set; }
        float current;
        public float value
        {
            get { return current; }
            set
            {
                var v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (current == v) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
        /// <summary>
        /// Unlike the value setter and Unity's version, this skips the wholeNumbers rounding.
        /// </summary>
        public void SetValueWithoutNotify(float v) { current = Mathf.Clamp(v, minValue, maxValue); }
        public virtual void OnDrag(PointerEventData eventData)
        {
            // The value follows the finger's place along the slider, as Unity's does where the finger is off the handle.
            var rect = (RectTransform)transform;
            Vector2 at;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, eventData.position, null, out at);
            int axis = direction == Direction.LeftToRight || direction == Direction.RightToLeft ? 0 : 1;
            float along = Mathf.Clamp01((at - rect.rect.min)[axis] / rect.rect.size[axis]);
            value = Mathf.Lerp(minValue, maxValue, direction == Direction.RightToLeft || direction == Direction.TopToBottom ? 1 - along : along);
        }
    }

    public partial class Dropdown : Selectable, IPointerClickHandler
    {
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(Sprite image) { this.image = image; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
            public string text { get; set; }
            public Sprite image { get; set; }
        }
        public class DropdownEvent : UnityEvent<int> { }
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public Text captionText { get; set; }
        public RectTransform template { get; set; }
        int current;
        public int value
        {
            get { return current; }
            set
            {
                if (value == current || options.Count == 0) return;
                current = Mathf.Clamp(value, 0, options.Count - 1);
                var v = current;
                RefreshShownValue();
                onValueChanged.Invoke(v);
            }
        }
        /// <summary>
        /// The value is not clamped here, unlike Unity, which clamps it to the options. A negative
        /// value makes RefreshShownValue throw.
        /// </summary>
        public void SetValueWithoutNotify(int v) { current = v; RefreshShownValue(); }
        public void RefreshShownValue() { if (captionText != null) captionText.text = current < options.Count ? options[current].text : ""; }
        public void ClearOptions() { options.Clear(); current = 0; RefreshShownValue(); }
        public void AddOptions(List<OptionData> add) { options.AddRange(add); RefreshShownValue(); }
        public void AddOptions(List<string> add) { options.AddRange(add.Select(s => new OptionData(s))); RefreshShownValue(); }
        public void AddOptions(List<Sprite> add) { options.AddRange(add.Select(s => new OptionData(s))); RefreshShownValue(); }
        /// <summary>
        /// Nothing opens in this stub, while Unity builds the option list from the template.
        /// </summary>
        public void Show() { }
        public virtual void OnPointerClick(PointerEventData eventData) { Show(); }
    }

    public partial class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler, ICanvasElement
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public bool inertia { get; set; } = true;
        public float decelerationRate { get; set; } = 0.135f;
        public float scrollSensitivity { get; set; } = 1f;
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        public Vector2 velocity { get; set; }
        Vector2 normalized = new Vector2(0, 1);
        /// <summary>
        /// This is only a stored number, and content never moves. movementType, inertia and
        /// decelerationRate have no effect, while in Unity the position follows the content's
        /// bounds.
        /// </summary>
        public Vector2 normalizedPosition { get { return normalized; } set { if (normalized == value) return; normalized = value; onValueChanged.Invoke(value); } }
        public float horizontalNormalizedPosition { get { return normalized.x; } set { normalizedPosition = new Vector2(value, normalized.y); } }
        public float verticalNormalizedPosition { get { return normalized.y; } set { normalizedPosition = new Vector2(normalized.x, value); } }
        protected RectTransform viewRect { get { return viewport ?? (RectTransform)transform; } }
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { velocity = Vector2.zero; }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData)
        {
            var size = content == null ? new Vector2(1, 1) : content.sizeDelta;
            var d = eventData.delta;
            normalizedPosition = new Vector2(horizontal ? normalized.x - d.x / Math.Max(1, size.x) : normalized.x, vertical ? normalized.y + d.y / Math.Max(1, size.y) : normalized.y);
        }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        public virtual void OnScroll(PointerEventData data) { }
        public virtual void Rebuild(CanvasUpdate executing) { }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }
        protected virtual void LateUpdate() { }
        protected virtual void SetContentAnchoredPosition(Vector2 position) { if (content != null) content.anchoredPosition = position; }
        protected virtual void SetNormalizedPosition(float value, int axis) { if (axis == 0) horizontalNormalizedPosition = value; else verticalNormalizedPosition = value; }
    }

    public abstract partial class LayoutGroup : UIBehaviour, ILayoutGroup, ILayoutElement
    {
        protected void SetDirty() { }
    }
    public partial class GridLayoutGroup : LayoutGroup
    {
        public enum Axis { Horizontal, Vertical }
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        /// <summary>
        /// SetDirty is empty and no layout runs, so these settings never place the children as
        /// Unity's grid would.
        /// </summary>
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
        public Constraint constraint { get; set; }
        public int constraintCount { get; set; } = 2;
    }
    public partial class CanvasScaler : UIBehaviour
    {
        public float matchWidthOrHeight { get; set; }
        public float scaleFactor { get; set; } = 1;
    }
    public abstract partial class BaseMeshEffect : UIBehaviour
    {
        protected Graphic graphic { get { return GetComponent<Graphic>(); } }
        public abstract void ModifyMesh(VertexHelper vh);
    }
    public partial class Shadow : BaseMeshEffect
    {
        public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f);
        public Vector2 effectDistance { get; set; } = new Vector2(1, -1);
        public bool useGraphicAlpha { get; set; } = true;
        public override void ModifyMesh(VertexHelper vh) { }
    }
    public partial class Outline : Shadow { }
}

namespace UnityEngine
{
    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

    public static partial class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // Only the rectangle's position is subtracted here, with camera, rotation and scale
            // ignored. Unity instead casts through the camera.
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) { return rect.rect.Contains(screenPoint - (Vector2)rect.position); }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) { return RectangleContainsScreenPoint(rect, screenPoint); }
        /// <summary>
        /// The camera is ignored here. This matches Unity only for a null camera, where Unity
        /// returns the point's x and y.
        /// </summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) { return worldPoint; }
    }
}
