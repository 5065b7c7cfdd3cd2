using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityStandardAssets.CrossPlatformInput
{
    /// <summary>
    /// On-screen action stick: while pressed, the knob follows the pointer's drag within
    /// MovementRange and springs back on release. The release reports the drag (-1..1 per axis),
    /// so a tap reports zero, which ThirdPersonUserControl takes as an action.
    /// </summary>
    [RequireComponent(typeof(EventTrigger))]
    public class Joystick2 : MonoBehaviour
    {
        public delegate void ActionEvent(float h, float v);
        public static event ActionEvent ActionChecking = delegate { };

        public int MovementRange = 100;
        // The tutorial turns reporting off while the controls are hidden.
        public bool isActiveAction = true;

        Vector3 m_StartPos;
        Vector3 m_PointerDownPos;
        bool m_Pressed;

        void Awake()
        {
            AddEntry(EventTriggerType.PointerDown, PointerDown);
            AddEntry(EventTriggerType.PointerUp, PointerUp);
        }

        void Start()
        {
            InitStartPosition();
        }

        // The rest position of the knob; taken again when the layout has moved the stick.
        public void InitStartPosition()
        {
            m_StartPos = transform.position;
        }

        void AddEntry(EventTriggerType type, System.Action action)
        {
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = type;
            entry.callback.AddListener((eventData) => action());
            GetComponent<EventTrigger>().triggers.Add(entry);
        }

        void Update()
        {
            if (m_Pressed)
                transform.position = m_StartPos + Drag() * MovementRange;
        }

        // The pointer's way from where it went down, in stick ranges, at most 1 long.
        Vector3 Drag()
        {
            Vector3 delta = (Input.mousePosition - m_PointerDownPos) / MovementRange;
            delta.z = 0;
            return delta.magnitude > 1f ? delta.normalized : delta;
        }

        void PointerDown()
        {
            m_PointerDownPos = Input.mousePosition;
            m_Pressed = true;
        }

        void PointerUp()
        {
            Vector3 drag = Drag();
            m_Pressed = false;
            transform.position = m_StartPos;
            if (isActiveAction)
                ActionChecking(drag.x, drag.y);
        }
    }
}
