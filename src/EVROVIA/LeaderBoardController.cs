/*
 * Runs the leaderboard screen: it reacts to game events, handles Facebook or guest login and
 * nickname entry, and switches between the world or friend board and the Classic, 100-ball and
 * Level modes. A mode switch picks the table, logs a LOG_LEADERBOARD event and redraws the
 * scroller from cached rows. It then requests the board, submits the stored best score and
 * requests the board again if that submit succeeds. Results come back through the ILeaderBoardView
 * and ILeaderBoardView2 callbacks, which fill Systems.LeaderBoard, the scroller's delegate. Rows
 * are redrawn only when a result matches the current m_Mode. BehaviourStart must run before any
 * event, because it looks up the login, table and no-internet panels.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Root;

using EnhancedUI.EnhancedScroller;

namespace EVROVIA
{
    public class LeaderBoardController : MonoBehaviour, IEventBehaviour, IEventListener, ILeaderBoardView, ILeaderBoardView2
    {
        /// <summary>
        /// Root of the leaderboard screen; BehaviourStart reads its children at indexes 1, 2 and 3
        /// as the login, table and no-internet panels.
        /// </summary>
        [SerializeField] private GameObject m_ScreenLB;
        /// <summary>
        /// Row showing the player's own rank; it is hidden on each mode switch and shown again only
        /// by a matching rank callback.
        /// </summary>
        [SerializeField] private LBUserUI m_MainUserUI;
        [SerializeField] private GameObject m_LeaderBoard;
        [SerializeField] private GameObject m_ComingSoonFriend;
        [SerializeField] private GameObject m_ComingSoonLB;
        /// <summary>
        /// Holds the board ids (classicTurn, balls100Score, levelBest, levelStar); they serve both
        /// as submit keys and to match incoming results to a mode.
        /// </summary>
        [SerializeField] private LeaderBoardData m_ConfigData;
        [SerializeField] private GameProgressData m_GameProgress;
        [SerializeField] private EnhancedScroller m_ScrollRectLB;

        private EventController m_EventController;
        private LBLoginManager m_Login;
        private LBTableManager m_Table;
        private GameObject m_NoInternet;
        /// <summary>
        /// True while this tab is open, so repeated clicks on the tab do not rebuild the panels.
        /// </summary>
        private bool m_IsActive;

        /// <summary>
        /// Current mode, shared by the click handlers and the result callbacks; a callback whose
        /// board does not match this mode only updates cached data.
        /// </summary>
        private Mode m_Mode = Mode.Level;
        private LBType m_LbType;
        /// <summary>
        /// Which login path a later CLICK_CONFIRM_NAME completes; the two click handlers set these
        /// so that one is true and the other false.
        /// </summary>
        private bool m_IsLoginFacebook;
        private bool m_IsLoginGuest;

        public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
        {
            switch (gameEvent)
            {
                #region LEADERBOARD
                case GameEvent.CLICK_TAB_LB:
                    OnClickThisTab();
                    break;
                case GameEvent.CLICK_TAB_SHOP: case GameEvent.CLICK_TAB_100_BALL: case GameEvent.CLICK_TAB_LEVEL: case GameEvent.CLICK_TAB_CLASSIC:
                    OnClickOtherTab();
                    break;
                // Facebook path: lock the login UI and close the name box while the login runs. On
                // failure the login panel is reopened.
                case GameEvent.CLICK_FB_LOGIN:
                    m_Login.LockLogin();
                    m_Login.CloseNameInput();
                    Singleton<ServicesManager>.Instance.LoginFacebook(isSuccess =>
                    {
                        if (isSuccess)
                        {
                            m_IsLoginFacebook = true;
                            m_IsLoginGuest = false;
                            // An account that already has a server name goes straight to the table
                            // with World and Level. Otherwise the name box opens, and the confirm
                            // step later calls SubmitName because m_IsLoginFacebook is now true.
                            ServicesManager.Login().IsHaveServerName(isHasName =>
                            {
                                if (isHasName)
                                {
                                    m_Login.CloseNameInput();

                                    m_Table.gameObject.SetActive(true);
                                    ClickWorldLB();
                                    ClickModeLevel();
                                }
                                else
                                {
                                    m_Login.OpenNameInput();
                                }
                            });
                        }
                        else
                        {
                            m_Login.OpenLogin();

                            m_Login.CloseNameInput();
                        }
                    });
                    break;
                // Guest path makes no server call yet; the nickname entered in the name box is
                // sent with LoginGuest on confirm.
                case GameEvent.CLICK_GUEST_LOGIN:
                    m_Login.LockLogin();
                    m_IsLoginFacebook = false;
                    m_IsLoginGuest = true;
                    m_Login.OpenNameInput();
                    break;
                // Nickname checks run in order on the trimmed text; each failure reopens login,
                // shows an alert and breaks without sending anything.
                case GameEvent.CLICK_CONFIRM_NAME:
                    var nameInput = m_Login.GetNameInput();
                    nameInput = nameInput.Trim();

                    if (nameInput.Length == 0)
                    {
                        m_Login.OpenLogin();
                        NativeToolkit.ShowAlert("Sorry!", "Nickname cannot be empty.", null, "Ok");
                        break;
                    }
                    // Only the lower bound is checked here. For example, "  abc  " trims to "abc"
                    // (length 3) and is rejected.
                    if (nameInput.Length < 6 && nameInput.Length > 0)
                    {
                        m_Login.OpenLogin();
                        NativeToolkit.ShowAlert("Invalid", "Your nickname must be between 6 and 12 characters.", null, "Ok");
                        break;
                    }
                    // Rejects any symbol or space, so "player_1" fails on the underscore;
                    // char.IsLetterOrDigit also accepts non-Latin letters.
                    if (!IsLetterOrDigit(nameInput))
                    {
                        m_Login.OpenLogin();
                        NativeToolkit.ShowAlert("Invalid", "Your nickname must contain only letter or digit.", null, "Ok");
                        break;
                    }

                    // If neither login flag is set, a valid name passes the checks but nothing is
                    // submitted.
                    if (m_IsLoginFacebook)
                    {
                        ServicesManager.Login().SubmitName(nameInput, isSuccess =>
                        {
                            if (isSuccess)
                            {
                                m_Login.CloseNameInput();
                                m_Table.gameObject.SetActive(true);
                                ClickWorldLB();
                                ClickModeLevel();
                            }
                            else
                            {
                                m_Login.OpenLogin();

                                NativeToolkit.ShowAlert("Sorry!", "Nickname has been used.", null, "Ok");
                            }
                        });
                    }
                    else if (m_IsLoginGuest)
                    {
                        Singleton<ServicesManager>.Instance.LoginGuest(nameInput, isSuccess =>
                        {
                            if (isSuccess)
                            {
                                m_Login.CloseNameInput();
                                m_Table.gameObject.SetActive(true);
                                ClickWorldLB();
                                ClickModeLevel();
                            }
                            else
                            {
                                m_Login.OpenLogin();

                                NativeToolkit.ShowAlert("Sorry!", "Nickname has been used.", null, "Ok");
                            }
                        });
                    }
                    break;
                case GameEvent.CLICK_WORLD_LB:
                    ClickWorldLB();
                    break;
                case GameEvent.CLICK_FRIEND_LB:
                    ClickFriendLB();
                    break;
                case GameEvent.CLICK_CLASSIC_LB:
                    ClickModeClassic();
                    break;
                case GameEvent.CLICK_100BALL_LB:
                    ClickMode100ball();
                    break;
                case GameEvent.CLICK_LEVEL_LB:
                    ClickModeLevel();
                    break;
                case GameEvent.CLOSE_INPUT_NAME_LB:
                    m_Login.CloseNameInput();
                    break;
                // On pause, all three best scores are submitted with no callback, so the result is
                // ignored.
                case GameEvent.CLICK_PAUSE:
                    ServicesManager.Score().SubmitBestHighScore(m_ConfigData.balls100Score, null);
                    ServicesManager.Score().SubmitBestHighScore(m_ConfigData.classicTurn, null);
                    ServicesManager.Score().SubmitBestHighScore2(m_ConfigData.levelBest, m_ConfigData.levelStar, null);
                    break;
                #endregion
            }
        }

        public void BehaviourFixedUpdate(float deltaTime)
        {
        }

        /// <summary>
        /// The screen is activated first so its children can be looked up. Each panel is
        /// initialised, then all three are hidden until the tab is clicked.
        /// </summary>
        public void BehaviourStart(EventController eventController)
        {
            m_EventController = eventController;

            m_ScreenLB.SetActive(true);

            m_Login = m_ScreenLB.transform.GetChild(1).GetComponent<LBLoginManager>();
            m_Table = m_ScreenLB.transform.GetChild(2).GetComponent<LBTableManager>();
            m_NoInternet = m_ScreenLB.transform.GetChild(3).gameObject;

            m_Login.Init();
            m_Table.Init();

            m_Login.gameObject.SetActive(false);
            m_Table.gameObject.SetActive(false);
            m_NoInternet.SetActive(false);
            
            // The scroller's cells come from Systems.LeaderBoard. This must be set before any
            // RefreshScrollRect, which asks the delegate for its cell count.
            Systems.LeaderBoard.SetUserViewPrefab(m_ConfigData.prefabUserUI);
            m_ScrollRectLB.Delegate = Systems.LeaderBoard;
        }

        public void BehaviourUpdate()
        {
        }

        /// <summary>
        /// Returns true for an empty string; the confirm handler has already rejected empty names
        /// before calling this.
        /// </summary>
        private bool IsLetterOrDigit(string s)
        {
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (!char.IsLetterOrDigit(c))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Only the first click after another tab does any work. Internet reachability is checked
        /// once, at that moment.
        /// </summary>
        void OnClickThisTab()
        {
            if (m_IsActive == false)
            {
                m_IsActive = true;
                m_ComingSoonLB.SetActive(false);
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    m_NoInternet.SetActive(true);
                    m_Login.gameObject.SetActive(false);
                    m_Table.gameObject.SetActive(false);
                }
                else
                {
                    m_NoInternet.SetActive(false);
                    // A logged-in player always lands on the World board in Level mode, whatever
                    // board and mode were shown before.
                    if (Singleton<ServicesManager>.Instance.IsLoggedIn())
                    {
                        m_Login.gameObject.SetActive(false);
                        m_Table.gameObject.SetActive(true);
                        ClickWorldLB();
                        ClickModeLevel();
                    }
                    else
                    {
                        m_Login.gameObject.SetActive(true);
                        m_Table.gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Only clears the flag so the next tab click rebuilds the screen; the panels are left as
        /// they are.
        /// </summary>
        void OnClickOtherTab()
        {
            if (m_IsActive == true)
            {
                m_IsActive = false;
            }
        }

        void CheckValidName()
        {
        }

        /// <summary>
        /// Changes only the board type, table and visible panel. The following mode click does the
        /// data request, which is why the login paths call ClickModeLevel right after this.
        /// </summary>
        void ClickWorldLB()
        {
            m_LbType = LBType.World;
            m_Table.ChooseLB(m_LbType, m_Mode);
            m_EventController.RaiseEvent(GameEvent.LOG_LEADERBOARD, this, m_Mode, m_LbType);
            m_LeaderBoard.SetActive(true);
            m_ComingSoonFriend.SetActive(false);
        }

        /// <summary>
        /// The friend board shows the coming-soon panel instead of the list. Mode clicks while it
        /// is selected skip the whole fetch.
        /// </summary>
        void ClickFriendLB()
        {
            m_LbType = LBType.Friend;
            m_Table.ChooseLB(LBType.Friend, m_Mode);
            m_EventController.RaiseEvent(GameEvent.LOG_LEADERBOARD, this, m_Mode, m_LbType);
            m_LeaderBoard.SetActive(false);
            m_ComingSoonFriend.SetActive(true);
        }

        /// <summary>
        /// The own-rank row is hidden until ShowRank answers. The scroller is redrawn from cached
        /// Classic rows, and then the board is requested. After a successful best-score submit the
        /// board is requested again, so Show may be called twice.
        /// </summary>
        void ClickModeClassic()
        {
            m_Mode = Mode.Classic;
            m_Table.ChooseLB(m_LbType, m_Mode);
            m_EventController.RaiseEvent(GameEvent.LOG_LEADERBOARD, this, m_Mode, m_LbType);
            Systems.LeaderBoard.SetMode(m_Mode);
            if (m_LbType != LBType.Friend)
            {
                m_MainUserUI.gameObject.SetActive(false);
                RefreshScrollRect();

                ServicesManager.LeaderBoard().ShowLeaderBoard(m_ConfigData.classicTurn, this);
                ServicesManager.Score().SubmitBestHighScore(m_ConfigData.classicTurn, isSuccess =>
                {
                    if (isSuccess)
                    {
                        ServicesManager.LeaderBoard().ShowLeaderBoard(m_ConfigData.classicTurn, this);
                    }
                });
            }
        }

        /// <summary>
        /// Same sequence as Classic, using the balls100Score board.
        /// </summary>
        void ClickMode100ball()
        {
            m_Mode = Mode.OneHundred;
            m_Table.ChooseLB(m_LbType, m_Mode);
            m_EventController.RaiseEvent(GameEvent.LOG_LEADERBOARD, this, m_Mode, m_LbType);
            Systems.LeaderBoard.SetMode(m_Mode);
            if (m_LbType != LBType.Friend)
            {
                m_MainUserUI.gameObject.SetActive(false);
                RefreshScrollRect();

                ServicesManager.LeaderBoard().ShowLeaderBoard(m_ConfigData.balls100Score, this);
                ServicesManager.Score().SubmitBestHighScore(m_ConfigData.balls100Score, isSuccess =>
                {
                    if (isSuccess)
                    {
                        ServicesManager.LeaderBoard().ShowLeaderBoard(m_ConfigData.balls100Score, this);
                    }
                });
            }
        }

        /// <summary>
        /// Level results use two ids, levelBest and levelStar. They go through SubmitBestHighScore2
        /// and return via ILeaderBoardView2.
        /// </summary>
        void ClickModeLevel()
        {
            m_Mode = Mode.Level;
            m_Table.ChooseLB(m_LbType, m_Mode);
            m_EventController.RaiseEvent(GameEvent.LOG_LEADERBOARD, this, m_Mode, m_LbType);
            Systems.LeaderBoard.SetMode(m_Mode);

            if (m_LbType != LBType.Friend)
            {
                m_MainUserUI.gameObject.SetActive(false);
                RefreshScrollRect();

                ServicesManager.LeaderBoard().ShowLeaderBoard(m_ConfigData.levelBest, m_ConfigData.levelStar, this);
                ServicesManager.Score().SubmitBestHighScore2(m_ConfigData.levelBest, m_ConfigData.levelStar, isSuccess =>
                {
                    if (isSuccess)
                    {
                        ServicesManager.LeaderBoard().ShowLeaderBoard(m_ConfigData.levelBest, m_ConfigData.levelStar, this);
                    }
                });
            }
        }

        void RefreshScrollRect()
        {
            // The scroll reset is skipped when the source has no cells; the reload always runs, so
            // an empty mode does not keep the previous mode's rows.
            if (m_ScrollRectLB.Delegate.GetNumberOfCells(m_ScrollRectLB) > 0)
            {
                // Movement is stopped first so leftover scroll inertia does not move the list
                // after it is reset; a vertical position of 1 is the top of a Unity ScrollRect.
                m_ScrollRectLB.ScrollRect.StopMovement();
                m_ScrollRectLB.ScrollRect.verticalNormalizedPosition = 1;
            }
            m_ScrollRectLB.ReloadData();
        }

        /// <summary>
        /// Names are stored for every call, and scores are stored by matching the board id. The
        /// list is redrawn only for the current mode. For example, if the player switched from
        /// Classic to 100-ball while a Classic request was pending, the Classic rows are cached but
        /// not drawn.
        /// </summary>
        void ILeaderBoardView.Show(string boardId, Dictionary<string, int> scores, Dictionary<string, string> names)
        {
            bool doRefresh = false;
            Systems.LeaderBoard.SetUsersName(names);

            if (boardId == m_ConfigData.balls100Score)
            {
                Systems.LeaderBoard.SetDataBalls100(scores);
                if (m_Mode == Mode.OneHundred)
                {
                    doRefresh = true;
                }
            }

            if (boardId == m_ConfigData.classicTurn)
            {
                Systems.LeaderBoard.SetDataClassic(scores);
                if (m_Mode == Mode.Classic)
                {
                    doRefresh = true;
                }
            }

            if (doRefresh)
            {
                RefreshScrollRect();
            }
        }

        /// <summary>
        /// Each branch fires only when both the mode and the board id match, so a late rank from
        /// another mode is dropped. A match also copies the best score from the score service into
        /// game progress.
        /// </summary>
        void ILeaderBoardView.ShowRank(string boardId, string userId, int rank, int score)
        {
            if (m_Mode == Mode.OneHundred && boardId == m_ConfigData.balls100Score)
            {
                m_MainUserUI.gameObject.SetActive(true);
                m_MainUserUI.SetData100ball(rank, userId, score);

                m_GameProgress.BestScore100 = ServicesManager.Score().GetBestHighScore(m_ConfigData.balls100Score);
            }
            if (m_Mode == Mode.Classic && boardId == m_ConfigData.classicTurn)
            {
                m_MainUserUI.gameObject.SetActive(true);
                m_MainUserUI.SetDataClassic(rank, userId, score);

                m_GameProgress.BestTurnClassic = ServicesManager.Score().GetBestHighScore(m_ConfigData.classicTurn);
            }
        }

        /// <summary>
        /// Level rows are stored only for the levelBest id, but the redraw runs whenever the mode
        /// is Level, whatever board id arrived.
        /// </summary>
        void ILeaderBoardView2.Show(string boardId, string boardId2, Dictionary<string, Score2> scores, Dictionary<string, string> names)
        {
            Systems.LeaderBoard.SetUsersName(names);
            if (boardId == m_ConfigData.levelBest)
            {
                Systems.LeaderBoard.SetDataLevel(scores);
            }
            if (m_Mode == Mode.Level)
            {
                RefreshScrollRect();
            }
        }

        /// <summary>
        /// Shows the player's rank with both scores. Unlike ShowRank, nothing is written to game
        /// progress here.
        /// </summary>
        void ILeaderBoardView2.ShowRank2(string boardId, string boardId2, string userId, int rank, int score1, int score2)
        {
            if (m_Mode == Mode.Level && boardId == m_ConfigData.levelBest)
            {
                m_MainUserUI.gameObject.SetActive(true);
                m_MainUserUI.SetDataLevel(rank, userId, score1, score2);
            }
        }
    }
}
