/*
 * Runs the ball shop screen. At start, each ball slot gets its info and its locked or unlocked
 * state from the user data, and the saved ball is highlighted. A SHOP_BALL_CLICK event for a slot
 * does one of three things: it selects an unlocked ball, buys a locked ball when there is enough
 * ruby, or raises CLICK_TAB_SHOP when there is not. Each selection writes the chosen sprite into
 * the shared prefab data, so the ball prefab and its preview both show that sprite. The m_Balls,
 * BallInfo, IsUnlockBalls and ballSprites lists are all read by the same ball index, so their
 * order must match.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace EVROVIA
{
    public class BallScreenController : MonoBehaviour, IEventListener, IEventBehaviour
    {
        private bool m_IsActive;
        [Header("Balls")]
        [SerializeField]
        private BallUI[] m_Balls;
        [SerializeField]
        private BallInfos m_BallInfos;
        [SerializeField]
        private UserData m_UserData;
        [SerializeField]
        private BallsPrefabData m_BallsPrefab;

        private EventController m_EventController;

        public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
        {
            switch (gameEvent)
            {
                case GameEvent.SHOP_BALL_CLICK:
                    // The sender is cast to BallUI, so a sender of any other type throws an
                    // InvalidCastException.
                    OnShopBallClick((BallUI)sender);
                    break;
            }
        }

        private void OnClickThisTab()
        {
            if (!m_IsActive)
            {
                m_IsActive = true;
            }
        }
        private void OnClickOtherTab()
        {
            if (m_IsActive)
            {
                m_IsActive = false;
            }
        }

        public void BehaviourStart(EventController eventController)
        {
            m_EventController = eventController;
            // BallInfo and IsUnlockBalls must hold at least as many entries as m_Balls.
            for (int i = 0;i < m_Balls.Length; i++)
            {
                m_Balls[i].SetData(m_BallInfos.BallInfo[i]);
                // Every slot starts unselected so that only the saved ball is highlighted by the
                // next step.
                m_Balls[i].SetState(m_UserData.IsUnlockBalls[i], false);
            }
            m_Balls[m_UserData.BallIndex].SetState(true, true);
            SetCurrentBallsPrefab();
        }

        public void BehaviourUpdate()
        {
        }

        public void BehaviourFixedUpdate(float deltaTime)
        {
        }

        private void OnShopBallClick(BallUI ballUI)
        {
            // Each pass clears the slot's highlight, and the highlight is put back on the current
            // ball after the loop.
            for (int i = 0; i < m_Balls.Length; i++)
            {
                m_Balls[i].SetState(m_UserData.IsUnlockBalls[i], false);

                if (ballUI == m_Balls[i])
                {
                    if (!m_UserData.IsUnlockBalls[i])
                    {
                        // For example, with 150 ruby and a price of 100, the ball is unlocked, 50
                        // ruby is left and the ball is selected; with 80 ruby, nothing is bought.
                        if (m_UserData.Ruby >= m_BallInfos.BallInfo[i].Price)
                        {
                            m_UserData.IsUnlockBalls[i] = true;
                            m_UserData.Ruby -= m_BallInfos.BallInfo[i].Price;
                            // The new balance is sent with the event so listeners can show it.
                            m_EventController.RaiseEvent(GameEvent.UPDATE_RUBY, this, m_UserData.Ruby);
                            m_UserData.BallIndex = i;
                            SetCurrentBallsPrefab();
                            m_EventController.RaiseEvent(GameEvent.LOG_BUY_BALL, this, i);
                        }
                        else
                        {
                            // When the ruby is not enough, BallIndex is unchanged, so the
                            // previously selected ball is highlighted again.
                            m_EventController.RaiseEvent(GameEvent.CLICK_TAB_SHOP, this, true);
                        }
                    }
                    else
                    {
                        m_UserData.BallIndex = i;
                        SetCurrentBallsPrefab();
                    }
                }
            }

            // Without this step, every slot would stay unselected after the loop.
            m_Balls[m_UserData.BallIndex].SetState(true, true);
        }
        private void SetCurrentBallsPrefab()
        {
            // ballSprites needs an entry for every ball index.
            m_BallsPrefab.currentSprite = m_BallsPrefab.ballSprites[m_UserData.BallIndex];
            m_BallsPrefab.ballPrefab.GetComponent<SpriteRenderer>().sprite = m_BallsPrefab.currentSprite;
            m_BallsPrefab.ballPreviewPrefab.GetComponent<SpriteRenderer>().sprite = m_BallsPrefab.currentSprite;
        }
        private void OnApplicationQuit()
        {
            // In the editor, the prefab assets are set back to the first sprite when play ends.
            if (Application.isEditor)
            {
                m_BallsPrefab.currentSprite = m_BallsPrefab.ballSprites[0];
                m_BallsPrefab.ballPrefab.GetComponent<SpriteRenderer>().sprite = m_BallsPrefab.currentSprite;
                m_BallsPrefab.ballPreviewPrefab.GetComponent<SpriteRenderer>().sprite = m_BallsPrefab.currentSprite;
            }
        }
    }
}
