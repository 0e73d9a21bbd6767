/*
 * Keeps the player's user data, game progress and per-level star states in sync with persistent
 * storage, and turns game events into progress updates and leaderboard submissions. BehaviourStart
 * loads everything and then announces the ruby count, while pausing or quitting saves it back.
 * User data and progress go through the secure data service and level states through the normal
 * one, each under its own key. The INIT_COUNT_SKILL event only sets a flag, so it has an effect
 * only if raised before LoadData runs.
 */
using EasyButtons;
using UnityEngine;

namespace EVROVIA
{
    public class DataController : MonoBehaviour, IEventListener, IEventBehaviour
    {
        [SerializeField]
        private UserData m_UserData;
        [SerializeField]
        private GameProgressData m_GameProgress;
        [SerializeField]
        private ListLevelsData m_ListLevelData;
        [SerializeField]
        private RewardData m_RewardData;
        [SerializeField]
        private LeaderBoardData m_LeaderBoardData;

        /// <summary>
        /// Set by INIT_COUNT_SKILL and read once in LoadData to top up skill counts after stored
        /// user data is applied.
        /// </summary>
        private bool m_IsNeedInitSkill = false;

        public const string USER_DATA_KEY = "UserData";
        private const string GAME_PROGRESS_KEY = "GameProgress";
        private const string LEVEL_STATE = "LevelState";

        public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
        {
            switch (gameEvent)
            {
                case GameEvent.TEST_WIN:
                    // Level wins first store the new score and stars, unlock the next level, and
                    // then rebuild leaderboard totals from every level state.
                    if (Components.GameMode == Mode.Level)
                    {
                        m_GameProgress.SetScoreLevel(m_GameProgress.NewScore, m_ListLevelData);
                        m_ListLevelData.SetStarCurrentLevel(m_GameProgress.StarLevel);
                        m_ListLevelData.SetUnlockNextLevel();

                        LevelState[] levelStates = m_ListLevelData.levelStates;
                        int sumStar = 0;
                        int bestLevel = 0;

                        // bestLevel is the 1-based index of the last starred level, not a count of
                        // starred levels: stars [3,2,0,1] give sumStar 6 and bestLevel 4.
                        for (int i = 0; i < levelStates.Length; i++)
                        {
                            sumStar += levelStates[i].Star;
                            if (levelStates[i].Star > 0)
                            {
                                bestLevel = i + 1;
                            }
                        }
                        ServicesManager.Score().SetNewBestHighScore(sumStar, m_LeaderBoardData.levelStar);
                        ServicesManager.Score().SetNewBestHighScore(bestLevel, m_LeaderBoardData.levelBest);
                    }
                    break;
                case GameEvent.TEST_GAME_OVER:
                    if (Components.GameMode == Mode.OneHundred)
                    {
                        int newHightScore = m_GameProgress.ScoreBalls100;
                        // The stored best only ever rises, but the leaderboard is sent the current
                        // score either way.
                        if (newHightScore > m_GameProgress.BestScore100)
                        {
                            m_GameProgress.BestScore100 = newHightScore;
                        }

                        ServicesManager.Score().SetNewBestHighScore(newHightScore, m_LeaderBoardData.balls100Score);
                    }
                    break;
                case GameEvent.CLICK_PAUSE:
                    if (Components.GameMode == Mode.OneHundred)
                    {
                        int ballCurrentBestScore = m_GameProgress.ScoreBalls100;

                        ServicesManager.Score().SetNewBestHighScore(ballCurrentBestScore, m_LeaderBoardData.balls100Score);
                    }
                    if (Components.GameMode == Mode.Classic)
                    {
                        int classicCurrentBestScore = m_GameProgress.BestTurnClassic;
                        ServicesManager.Score().SetNewBestHighScore(classicCurrentBestScore, m_LeaderBoardData.classicTurn);
                        // Reads back the score service's best so the local classic value matches
                        // whatever the service keeps.
                        m_GameProgress.BestTurnClassic = ServicesManager.Score().GetBestHighScore(m_LeaderBoardData.classicTurn);
                    }
                    break;
                case GameEvent.INIT_COUNT_SKILL:
                    m_IsNeedInitSkill = true;
                    break;
            }
        }

        [Button]
        public void LoadData()
        {
            // Resetting first means fields missing from stored data keep their defaults, since the
            // reset objects are also passed as the fallback values.
            m_UserData.ResetAll();
            m_GameProgress.ResetAll();

            m_UserData.Clone(ServicesManager.DataSecure().GetObject(USER_DATA_KEY, m_UserData));

            // Runs after user data is loaded so stored zero counts are raised, and before progress
            // loading.
            if (m_IsNeedInitSkill)
            {
                InitSkillNewVer();
            }

            m_GameProgress.Clone(ServicesManager.DataSecure().GetObject(GAME_PROGRESS_KEY, m_GameProgress));

            m_RewardData.Init(m_GameProgress);

            // With nothing stored, InitLevelStates receives null.
            LevelState[] levelStates = ServicesManager.DataNormal().GetObject<LevelState[]>(LEVEL_STATE, null);
            m_ListLevelData.InitLevelStates(levelStates);
            m_ListLevelData.CheckUnlockAll();
            // Passes whether the first level has any star, so levelStates must hold at least one
            // entry here.
            Systems.Tutorial.CheckIsDone(ServicesManager.DataNormal(), m_ListLevelData.levelStates[0].Star > 0);
        }

        [Button]
        public void SaveData()
        {
            ServicesManager.DataSecure().SetObject(USER_DATA_KEY, m_UserData);
            // Logs the stored string straight after writing it.
            Debug.Log(ServicesManager.DataSecure().GetString(USER_DATA_KEY, string.Empty));

            ServicesManager.DataSecure().SetObject(GAME_PROGRESS_KEY, m_GameProgress);
            ServicesManager.DataNormal().SetObject(LEVEL_STATE, m_ListLevelData.levelStates);
        }

        public void BehaviourStart(EventController eventController)
        {
            LoadData();
            eventController.RaiseEvent(GameEvent.UPDATE_RUBY, this, m_UserData.Ruby);
        }

        public void BehaviourUpdate()
        {
        }

        public void BehaviourFixedUpdate(float deltaTime)
        {
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // Saves only when the app goes into pause, not when it resumes.
            if (pauseStatus)
            {
                SaveData();
            }
        }

        private void OnApplicationQuit()
        {
            SaveData();
        }

        private void InitSkillNewVer()
        {
            // Each skill count at zero or below becomes 3, and positive counts are left as they
            // are.
            if (m_UserData.OneColSkillCount <= 0)
            {
                m_UserData.OneColSkillCount = 3;
            }
            if (m_UserData.OneBallSkillCount <= 0)
            {
                m_UserData.OneBallSkillCount = 3;
            }
            if (m_UserData.MultiSkillCount <= 0)
            {
                m_UserData.MultiSkillCount = 3;
            }
        }
    }
}
