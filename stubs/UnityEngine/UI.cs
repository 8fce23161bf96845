// Stand-in for Unity UI (UnityEngine.UI), the EventSystems and Events namespaces: graphics keep their values and UnityEvents invoke their listeners; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract partial class UnityEventBase { }
    [Serializable]
    public partial class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_calls = new List<UnityAction>();
        public void Invoke() { foreach (var c in m_calls.ToArray()) c(); }
    }
}

namespace UnityEngine.EventSystems
{
    public partial class UIBehaviour : MonoBehaviour { }
    public partial class BaseEventData { public BaseEventData(EventSystem eventSystem) { } }
    public partial class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
    }
    public partial class EventSystem : UIBehaviour
    {
    }
}

namespace UnityEngine.UI
{
    public abstract partial class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        /// <summary>
        /// Gives null here, where Unity's Graphic returns a plain white texture.
        /// </summary>
        public virtual Texture mainTexture { get { return null; } }
    }
    public abstract partial class MaskableGraphic : Graphic { }
    public partial class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public override Texture mainTexture { get { return texture; } }
    }
    public partial class Selectable : UIBehaviour { public bool interactable { get; set; } = true; }
    public partial class Button : Selectable
    {
        public partial class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        void OnClick() { if (interactable && isActiveAndEnabled) onClick.Invoke(); }
    }
    public partial class Toggle : Selectable
    {
    }
}
