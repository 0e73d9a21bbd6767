/*
 * Opens a hidden code panel when CLICK_CLOSE_SETTING arrives after exactly eight CLICK_SOUND
 * events. When CLOSE_CHEAT_CODE arrives, the typed text is compared with a fixed code. A match
 * unlocks all levels and skills and raises CHEAT_ACTIVE so that listeners refresh.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EVROVIA
{
    public class CheatCodeController : MonoBehaviour, IEventListener, IEventBehaviour
    {
        [SerializeField]
        private GameObject m_PanelCheatCode;
        [SerializeField]
        private InputField m_InputField;
        [SerializeField]
        private ListLevelsData m_ListLevelData;
        [SerializeField]
        private UserData m_UserData;

        private EventController m_Event;
        private int m_CountClick;

        public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
        {
            switch (gameEvent)
            {
                case GameEvent.CLICK_SOUND:
                    // This counts sound clicks since the last settings close.
                    m_CountClick++;
                    break;
                case GameEvent.CLICK_CLOSE_SETTING:
                    // Open Panel cheat input
                    if (m_CountClick == 8)
                    {
                        m_PanelCheatCode.SetActive(true);
                        m_InputField.text = string.Empty;
                    }
                    // The count resets on every settings close, so nine clicks or seven clicks
                    // will not open the panel.
                    m_CountClick = 0;
                    break;
                case GameEvent.CLOSE_CHEAT_CODE:
                    m_PanelCheatCode.SetActive(false);
                    // The panel hides whether or not the text matches.
                    if (m_InputField.text == "cocacola")
                    {
                        SetActiveCheat();
                    }
                    break;
                default:
                    break;
            }
        }
        public void BehaviourStart(EventController eventController)
        {
            // m_Event must be set here before any CLOSE_CHEAT_CODE event, because SetActiveCheat
            // raises an event through it.
            m_Event = eventController;
            m_CountClick = 0;
            m_PanelCheatCode.SetActive(false);
        }
        private void SetActiveCheat()
        {
            //Allow unlock all
            m_ListLevelData.isUnlockAll = true;
            // isUnlockAll is set first so that CheckUnlockAll sees the flag.
            m_ListLevelData.CheckUnlockAll();
            m_UserData.UnlockAllSkill();
            ServicesManager.Instance.SetActiveCheat();
            // Update Level & Skill
            m_Event.RaiseEvent(GameEvent.CHEAT_ACTIVE, this);
        }
        public void BehaviourUpdate()
        {
        }

        public void BehaviourFixedUpdate(float deltaTime)
        {
        }
    }
}
