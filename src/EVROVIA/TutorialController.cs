using UnityEngine;

namespace EVROVIA
{
    /// <summary>
    /// The first-shot tutorial's objects: the hand, the text by the hand, the dark overlay and the
    /// balls-back hint. The tutorial runs until the end of the first turn shot with it.
    /// </summary>
    public class TutorialController : MonoBehaviour, IEventListener, IEventBehaviour
    {
        [SerializeField]
        private GameObject m_Hand;
        [SerializeField]
        private GameObject m_TextHand;
        [SerializeField]
        private GameObject m_Dark;
        [SerializeField]
        private GameObject m_CloneBallsBack;
        [SerializeField]
        private Vector3 m_TargetDirect = Vector3.up;

        private EventController m_EventController;

        /// <summary>
        /// The direction the tutorial shot has to be aimed at.
        /// </summary>
        public Vector3 TargetDirect
        {
            get { return m_TargetDirect; }
        }

        public void BehaviourStart(EventController eventController)
        {
            m_EventController = eventController;
            Systems.Tutorial.controller = this;
            HideAll();
        }

        public void BehaviourUpdate()
        {
        }

        public void BehaviourFixedUpdate(float deltaTime)
        {
        }

        public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
        {
            switch (gameEvent)
            {
                case GameEvent.TEST_START_NEW:
                    // Shown only now: the done flags are loaded when every behaviour has started.
                    if (Systems.Tutorial.IsRunTutorial())
                    {
                        SetActive(m_Hand, true);
                        SetActive(m_Dark, true);
                        SetActive(m_TextHand, false);
                        SetActive(m_CloneBallsBack, false);
                    }
                    else
                    {
                        HideAll();
                    }
                    break;

                case GameEvent.TEST_END_TURN:
                    if (Systems.Tutorial.IsRunTutorial())
                    {
                        Systems.Tutorial.SetDone();
                        HideAll();
                        m_EventController.RaiseEvent(GameEvent.LOG_TUT_DONE, this);
                    }
                    break;

                case GameEvent.CLICK_MENU:
                    HideAll();
                    break;
            }
        }

        public void HideTutorialHand()
        {
            SetActive(m_Hand, false);
        }

        public void ShowCloneBallsBack()
        {
            SetActive(m_CloneBallsBack, true);
        }

        /// <summary>
        /// The text by the hand shows while the aim is on the target direction.
        /// </summary>
        public void ShowTextHand(bool isShow)
        {
            SetActive(m_TextHand, isShow);
        }

        public void TempHideDark()
        {
            SetActive(m_Dark, false);
        }

        public void TempShowDark()
        {
            SetActive(m_Dark, true);
        }

        private void HideAll()
        {
            SetActive(m_Hand, false);
            SetActive(m_TextHand, false);
            SetActive(m_Dark, false);
            SetActive(m_CloneBallsBack, false);
        }

        private void SetActive(GameObject obj, bool isActive)
        {
            if (obj != null && obj.activeSelf != isActive)
            {
                obj.SetActive(isActive);
            }
        }
    }
}
