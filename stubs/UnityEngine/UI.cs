// Stand-in for the Unity engine: UnityEngine.UI, UnityEngine.EventSystems and UnityEngine.Events, with
// the state the scripts read and write and the events they listen to. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { foreach (UnityAction call in listeners.ToList()) Engine.Run(() => call()); }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in listeners.ToList()) Engine.Run(() => call(arg0)); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        GameObject selected;

        public GameObject currentSelectedGameObject { get { return selected; } }

        public void SetSelectedGameObject(GameObject selected) { this.selected = selected; }

        void OnEnable() { current = this; }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is ignored here; Unity's BaseEventData keeps it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;

        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : Graphic
    {
        Sprite m_Sprite, m_OverrideSprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Sprite overrideSprite { get { return m_OverrideSprite ?? m_Sprite; } set { m_OverrideSprite = value; } }
    }

    public class Canvas : MonoBehaviour
    {
        /// <summary>
        /// Empty here; Unity brings every canvas layout up to date.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        [SerializeField] Vector2 m_CellSize = new Vector2(100, 100);

        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        public bool horizontal;
    }

    /// <summary>Navigation goes to the previous / next active selectable in creation order.</summary>
    public class Selectable : MonoBehaviour
    {
        internal static readonly List<Selectable> created = new List<Selectable>();
        [SerializeField] Graphic m_TargetGraphic;

        public Selectable() { created.Add(this); }

        public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }

        public static List<Selectable> allSelectables
        {
            get { return created.Where(s => s && s.gameObject.activeInHierarchy).ToList(); }
        }

        public Selectable FindSelectableOnUp()
        {
            List<Selectable> all = allSelectables;
            int index = all.IndexOf(this);
            return index > 0 ? all[index - 1] : null;
        }

        public Selectable FindSelectableOnDown()
        {
            List<Selectable> all = allSelectables;
            int index = all.IndexOf(this);
            return index >= 0 && index < all.Count - 1 ? all[index + 1] : null;
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn = true;

        /// <summary>Raises onValueChanged when the value changes.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] float m_Value;

        /// <summary>
        /// Setting the value here neither clamps it to a range nor raises onValueChanged, as
        /// Unity's Slider does.
        /// </summary>
        public float value { get { return m_Value; } set { m_Value = value; } }
    }

    public class Dropdown : Selectable
    {
        [SerializeField] int m_Value;

        /// <summary>
        /// The number is stored as given; Unity's Dropdown clamps it to its options and raises
        /// onValueChanged.
        /// </summary>
        public int value { get { return m_Value; } set { m_Value = value; } }
    }

    /// <summary>The text also shows in its textComponent.</summary>
    public class InputField : Selectable, IPointerClickHandler
    {
        [SerializeField] string m_Text = "";
        public Text textComponent;

        public string text
        {
            get { return m_Text; }
            set
            {
                m_Text = value ?? "";
                if (textComponent) textComponent.text = m_Text;
            }
        }

        public void ActivateInputField()
        {
            if (EventSystem.current) EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public void OnPointerClick(PointerEventData eventData) { ActivateInputField(); }
    }
}
