// Stand-in for Unity UI (UnityEngine.UI: Graphic, Text, Image, Button), the pointer interfaces of
// UnityEngine.EventSystems, and an empty UnityEngine.UI.Extensions (the game imports it, uses nothing).
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        internal override bool NeedsRect => true;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        public void SetNativeSize() { }
    }

    public class Selectable : Behaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        internal override bool NeedsRect => true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        // Runtime listeners are not serialized: a clone starts with none, as in Unity.
        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
    }
}

namespace UnityEngine.UI.Extensions
{
    // Keeps the namespace visible to the game's `using UnityEngine.UI.Extensions;`.
    internal static class ExtensionsPlaceholder { }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public class PointerEventData
    {
        // Unity takes its EventSystem here; the stand-in has none (the host passes null). A type named
        // EventSystem here would clash with Ixberex.EventSystem in the game's files.
        public PointerEventData(object eventSystem) { }
        public Vector2 position { get; set; }
    }
}
