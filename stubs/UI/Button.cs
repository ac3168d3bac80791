// Stand-in for the engine's UI Button.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Nothing here raises onClick on a press, unlike Unity's Button.
    /// </summary>
    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }
    }
}
