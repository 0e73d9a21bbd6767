using UnityEngine;

namespace EVROVIA
{
    /// <summary>
    /// The scene's event bus. It holds the scene's behaviours, hands every raised event to each
    /// IEventListener among them in list order, and drives the IEventBehaviour callbacks.
    /// </summary>
    public class EventController : MonoBehaviour
    {
        [SerializeField]
        private MonoBehaviour[] m_Behaviours;

        /// <summary>
        /// Delivered at once, in list order. A listener may raise further events from inside its
        /// handler; those are delivered before this call returns.
        /// </summary>
        public void RaiseEvent(GameEvent gameEvent, object sender, params object[] param)
        {
            if (m_Behaviours == null)
            {
                return;
            }

            for (int i = 0; i < m_Behaviours.Length; i++)
            {
                var behaviour = m_Behaviours[i];
                if (behaviour == null)
                {
                    continue;
                }

                var listener = behaviour as IEventListener;
                if (listener != null)
                {
                    listener.OnEventRaise(gameEvent, sender, param);
                }
            }
        }

        private void Start()
        {
            if (m_Behaviours == null)
            {
                return;
            }

            for (int i = 0; i < m_Behaviours.Length; i++)
            {
                var behaviour = m_Behaviours[i] as IEventBehaviour;
                if (m_Behaviours[i] != null && behaviour != null)
                {
                    behaviour.BehaviourStart(this);
                }
            }
        }

        private void Update()
        {
            if (m_Behaviours == null)
            {
                return;
            }

            for (int i = 0; i < m_Behaviours.Length; i++)
            {
                var behaviour = m_Behaviours[i] as IEventBehaviour;
                if (m_Behaviours[i] != null && behaviour != null)
                {
                    behaviour.BehaviourUpdate();
                }
            }
        }

        private void FixedUpdate()
        {
            if (m_Behaviours == null)
            {
                return;
            }

            float deltaTime = Time.fixedDeltaTime;
            for (int i = 0; i < m_Behaviours.Length; i++)
            {
                var behaviour = m_Behaviours[i] as IEventBehaviour;
                if (m_Behaviours[i] != null && behaviour != null)
                {
                    behaviour.BehaviourFixedUpdate(deltaTime);
                }
            }
        }
    }
}
