/*
 * Turns game events from the event system into analytics events on an IAnalyticEvent service, and
 * sends some of them to the Kochava tracker as well. OnEventRaise is the single entry point: it
 * unpacks the sender and params for each event type and calls one logging method. Methods that
 * send parameters clear and refill the shared m_Param dictionary before pushing. LOG_PLAY caches
 * the mode and level, which skill, continue, full-ad and retry events read later.
 * SET_HUMBLE_BUNDLE_PLACE caches the place that AFTER_BOUGHT_SALE_PACK reads. BehaviourStart must
 * run before any event arrives: it creates the dictionary, fetches the service and starts a
 * coroutine that sends "Play" to Kochava every 300 real-time seconds.
 */
using Root;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace EVROVIA
{
    public class AnalyticController : MonoBehaviour, IEventBehaviour, IEventListener
    {
        /// <summary>
        /// Shared parameter dictionary that is reused by every push that sends parameters. It is
        /// null until BehaviourStart creates it, so an event arriving earlier would throw.
        /// </summary>
        private Dictionary<string, object> m_Param;
        private IAnalyticEvent m_Analytic;

        /// <summary>
        /// Mode and zero-based level from the most recent LOG_PLAY. They keep their default values
        /// until the first play event is received.
        /// </summary>
        private Mode m_Mode;
        private int m_LevelID;

        EventController m_EventController;

        /// <summary>
        /// Assigned in the Inspector. Only BestPassLevel is read, as the level sent with IAP
        /// purchases.
        /// </summary>
        [SerializeField]
        GameProgressData m_GameProgress;
        /// <summary>
        /// Written by SET_HUMBLE_BUNDLE_PLACE and read by AFTER_BOUGHT_SALE_PACK. The place event
        /// must come first, or the enum's default value is logged.
        /// </summary>
        HumblePlace m_HumblePlace;

        #region Both
        public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
        {
            switch (gameEvent)
            {
                case GameEvent.LOG_PLAY:
                    // LOG_PLAY carries the Mode as sender and the zero-based level in param[0].
                    // The level is logged plus one, so level 4 is pushed as 5.
                    m_Mode = (Mode)sender;
                    m_LevelID = (int)param[0];
                    this.PlayEvent(m_Mode, m_LevelID + 1);
                    break;

                case GameEvent.LOG_GAME_OVER:
                    Mode gOMode = (Mode)sender;
                    // Unlike LOG_PLAY, this does not touch the cached mode and level, and it logs
                    // the level exactly as received, without adding one.
                    int gOLevelID = (int)param[0];

                    this.GameOverEvent(gOMode, gOLevelID);
                    break;

                case GameEvent.LOG_BUY_BALL:
                    int ballID = (int)param[0];
                    this.BuyBallEvent(ballID);
                    break;

                case GameEvent.LOG_BUY_IAP:
                    // The sender must be an IapItem; any other object makes this cast throw
                    // InvalidCastException.
                    IapItem iapItem = (IapItem)sender;

                    string iapName = iapItem.Name;
                    float iapPrice = iapItem.Price;
                    this.BuyIAPEvent(iapName, iapPrice, m_GameProgress.BestPassLevel);
                    break;

                case GameEvent.SKILL_1_COL_RM:
                case GameEvent.SKILL_1_BALL_DESTROY:
                case GameEvent.SKILL_RAISE_BALL_DAMAGE:
                case GameEvent.SKILL_MULTI_SHOT:
                case GameEvent.SKILL_LIGHTNING:
                case GameEvent.SKILL_ADD_BALLS:
                case GameEvent.SKILL_UNDO_SHOT:
                    // All seven skill events share one handler. It uses the mode and level cached
                    // by the last LOG_PLAY, not values carried with the event.
                    this.UseSkillEvent(gameEvent, m_Mode, m_LevelID + 1);
                    break;

                case GameEvent.CONTINUE_AFTER_LOSE:
                    this.ClickContinueEvent(m_Mode, m_LevelID + 1);
                    break;

                case GameEvent.LOG_SHOW_FULL_AD:
                    this.ShowFullAdsEvent(m_Mode);
                    break;

                case GameEvent.CLICK_PAUSE:
                    this.ClickPauseEvent();
                    break;

                case GameEvent.CLICK_TAB_SHOP:
                    this.ClickShopEvent();
                    break;

                case GameEvent.OPEN_POPUP_SHOP:
                    this.ClickPopupShopEvent();
                    break;

                case GameEvent.REWARD_SHOP_DONE:
                    this.ShopRewardDoneEvent();
                    break;

                case GameEvent.CLICK_RETRY_GAME_OVER:
                    this.RetryGOEvent();
                    break;

                case GameEvent.CLICK_RETRY_PAUSE:
                    this.RetryPauseEvent();
                    break;

                case GameEvent.CLICK_TAB_LB:
                    this.ClickTabLB();
                    break;

                case GameEvent.CLICK_FB_LOGIN:
                    this.ClickLBFBLogin();
                    break;

                case GameEvent.CLICK_GUEST_LOGIN:
                    this.ClickLBGuestLogin();
                    break;

                case GameEvent.LOG_LEADERBOARD:
                    // Leaderboard events carry both values in param rather than in the sender:
                    // index 0 holds the Mode and index 1 holds the LBType.
                    Mode mode = (Mode)param[0];
                    LBType type = (LBType)param[1];
                    this.ClickLeaderboard(mode, type);
                    break;

                case GameEvent.LOG_TUT_DONE:
                    this.TutDone();
                    break;

                case GameEvent.LOG_PREVIEW_COUNT:
                    int inScreenCount = (int)param[0];
                    int navBarCount = (int)param[1];
                    
                    this.LogPreviewCount(inScreenCount, navBarCount);
                    break;

                case GameEvent.CLICK_HTP_IN_GAME:
                    this.OpenHTPIngameEvent();
                    // Logs first, then re-raises the generic CLICK_HTP so other listeners react as
                    // they would to a normal how-to-play click.
                    m_EventController.RaiseEvent(GameEvent.CLICK_HTP, this);
                    break;

                case GameEvent.REWARD_DAILY_DONE:
                    this.DailyRewardDoneEvent();
                    break;

                case GameEvent.REWARD_GO_DONE:
                    this.GORewardDoneEvent();
                    break;

                case GameEvent.SET_HUMBLE_BUNDLE_PLACE:
                    m_HumblePlace = (HumblePlace)param[0];
                    break;

                case GameEvent.AFTER_BOUGHT_SALE_PACK:
                    this.BuyHunbleBundlePlace(m_HumblePlace);
                    break;
            }
        }

        public void BehaviourFixedUpdate(float deltaTime)
        {
        }

        /// <summary>
        /// Stores the controller needed for re-raising events and sets up the dictionary and
        /// analytics service that every logging method uses.
        /// </summary>
        public void BehaviourStart(EventController eventController)
        {
            m_EventController = eventController;

            m_Param = new Dictionary<string, object>();

            this.m_Analytic = ServicesManager.Analytic();

            // The coroutine runs on this MonoBehaviour, so Unity stops it when the object is
            // disabled or destroyed.
            StartCoroutine(IEPushTimePlay());
        }

        public void BehaviourUpdate()
        {
        }
        #endregion

        #region Event
        public void PlayEvent(Mode mode, int levelID)
        {
            this.m_Param.Clear();

            // A mode outside the three cases leaves the name empty, and the event is still pushed
            // under that empty name.
            string eventName = string.Empty;
            switch (mode)
            {
                case Mode.Classic:
                    eventName = "Play Classic";
                    break;

                case Mode.Level:
                    eventName = "Play Level";
                    break;

                case Mode.OneHundred:
                    eventName = "Play 100 Balls";
                    break;
            }

            // The key is always "Level" whatever the mode; the mode is carried only in the event
            // name.
            this.m_Param["Level"] = levelID;
            this.m_Analytic.PushEvent(eventName, 1.0f, this.m_Param);
            Debug.Log(eventName + ":" + levelID);
        }

        public void GameOverEvent(Mode mode, int levelID)
        {
            this.m_Param.Clear();

            string eventName = string.Empty;
            switch (mode)
            {
                case Mode.Classic:
                    eventName = "GO Classic";
                    break;

                case Mode.Level:
                    eventName = "GO Level";
                    break;

                case Mode.OneHundred:
                    eventName = "GO 100 Balls";
                    break;
            }

            this.m_Param["Level"] = levelID;
            this.m_Analytic.PushEvent(eventName, 1.0f, this.m_Param);
            Debug.Log(eventName + ":" + levelID);
        }

        public void BuyBallEvent(int ballID)
        {
            this.m_Param.Clear();

            this.m_Param["ID"] = ballID;
            this.m_Analytic.PushEvent("Buy Ball", 1.0f, this.m_Param);

            Debug.Log("Buy Ball:" + ballID);
        }

        public void UseSkillEvent(GameEvent skillUse, Mode mode, int levelID)
        {
            this.m_Param.Clear();

            string eventName = string.Empty;
            // Maps each skill event to its analytics name. A value matching none of these branches
            // is pushed with an empty name.
            if (skillUse == GameEvent.SKILL_LIGHTNING)
                eventName = "Use Lightning";

            else if (skillUse == GameEvent.SKILL_UNDO_SHOT)
                eventName = "Use Undo";

            else if (skillUse == GameEvent.SKILL_ADD_BALLS)
                eventName = "Use AddBall";

            else if (skillUse == GameEvent.SKILL_1_BALL_DESTROY)
                eventName = "Use Destroyer";

            else if (skillUse == GameEvent.SKILL_1_COL_RM)
                eventName = "Use Energy Beam";

            else if (skillUse == GameEvent.SKILL_MULTI_SHOT)
                eventName = "Use Multi Shot";

            else if (skillUse == GameEvent.SKILL_RAISE_BALL_DAMAGE)
                eventName = "Use Power Up";

            // The key is the mode's name and the value is the one-based level. For example, 100
            // Balls mode at stored level 2 gives {"100 Balls": 3}.
            switch (mode)
            {
                case Mode.Level:
                    this.m_Param["Level"] = levelID;
                    break;

                case Mode.OneHundred:
                    this.m_Param["100 Balls"] = levelID;
                    break;

                case Mode.Classic:
                    this.m_Param["Classic"] = levelID;
                    break;
            }

            this.m_Analytic.PushEvent(eventName, 1.0f, this.m_Param);
            Debug.Log(eventName + ":" + mode + "," + levelID);

            // A second push with no parameters counts every skill use, whichever skill it was.
            this.m_Analytic.PushEvent("Use Skill Total", 1.0f, null);
        }

        public void ShowFullAdsEvent(Mode mode)
        {
            this.m_Param.Clear();

            switch (mode)
            {
                case Mode.Level:
                    m_Param["Mode"] = "Level";
                    break;

                case Mode.OneHundred:
                    m_Param["Mode"] = "100 Balls";
                    break;

                case Mode.Classic:
                    m_Param["Mode"] = "Classic";
                    break;
            }

            this.m_Analytic.PushEvent("Show Full Ads", 1.0f, this.m_Param);
            // Kochava receives only the event name, without the mode parameter.
            Kochava.Tracker.SendEvent("Show Full Ads");
            Debug.Log("Log show full ads");
        }

        public void ClickPauseEvent()
        {
            this.m_Analytic.PushEvent("Pause", 1.0f, null);
            Debug.Log("Log click pause");
        }

        public void ClickPopupShopEvent()
        {
            this.m_Analytic.PushEvent("Open Popup Shop", 1.0f, null);
            Debug.Log("Log open popup shop");
        }

        public void ClickShopEvent()
        {
            this.m_Analytic.PushEvent("Go Shop", 1.0f, null);
            Debug.Log("Log click shop");
        }

        public void ClickContinueEvent(Mode mode, int levelID)
        {
            this.m_Param.Clear();

            // Uses the same mode-named key scheme as UseSkillEvent, with the caller's one-based
            // level as the value.
            switch (mode)
            {
                case Mode.Level:
                    this.m_Param["Level"] = levelID;
                    break;

                case Mode.OneHundred:
                    this.m_Param["100 Balls"] = levelID;
                    break;

                case Mode.Classic:
                    this.m_Param["Classic"] = levelID;
                    break;
            }

            this.m_Analytic.PushEvent("Use Continue", 1.0f, this.m_Param);
            Debug.Log("Log Continue:" + mode + "," + levelID);
        }

        public void BuyIAPEvent(string iapName, float price, int highestLevel)
        {
            this.m_Param.Clear();

            // The highest passed level is sent rather than the level being played.
            this.m_Param["Level"] = highestLevel;
            // The price is scaled to 70 percent before both sends, so an IapItem priced 4.99 is
            // logged as about 3.493. That value goes to analytics as the event value and to
            // Kochava as a USD purchase price.
            price = price * 0.7f;
            this.m_Analytic.PushEvent("Buy " + iapName, price, this.m_Param);
            Debug.Log("Log Buy " + iapName + ":" + price);

            Kochava.Tracker.SendEvent(new Kochava.Event(Kochava.EventType.Purchase)
            {
                price = (double)price,
                name = iapName,
                currency = "USD"
            });
        }
        #endregion

        /// <summary>
        /// Loops forever and stops only when Unity stops the coroutine. The first send happens
        /// after the first 300-second wait, not at start.
        /// </summary>
        IEnumerator IEPushTimePlay()
        {
            while (true)
            {
                yield return Archon.SwissArmyLib.Coroutines.BetterCoroutines.WaitForSecondsRealtime(300f);
                Kochava.Tracker.SendEvent("Play");
            }
        }

        /// <summary>
        /// Common counter for every kind of completed reward. The shop, daily and game-over reward
        /// handlers each call it after their own specific push.
        /// </summary>
        void ShowRewardDoneEvent()
        {
            Debug.Log("Show reward");
            this.m_Analytic.PushEvent("Show Reward", 1.0f, null);
        }

        void ShopRewardDoneEvent()
        {
            Debug.Log("Show reward shop");
            this.m_Analytic.PushEvent("Show Reward Shop", 1.0f, null);
            this.ShowRewardDoneEvent();
        }

        void DailyRewardDoneEvent()
        {
            Debug.Log("Show reward daily");
            this.m_Analytic.PushEvent("Show Reward Daily", 1.0f, null);
            this.ShowRewardDoneEvent();
        }

        void GORewardDoneEvent()
        {
            Debug.Log("Show reward GO");
            this.m_Analytic.PushEvent("Show Reward GO", 1.0f, null);
            this.ShowRewardDoneEvent();
        }

        void RetryPauseEvent()
        {
            this.m_Param.Clear();

            // Outside Level mode the logged level is 0. In Level mode it is the cached level plus
            // one, so stored level 9 logs 10.
            int levelOnPlay = 0;

            if (this.m_Mode == Mode.Level)
                levelOnPlay = this.m_LevelID + 1;

            this.m_Param["Level"] = levelOnPlay;
            Debug.Log("Retry pause:" + levelOnPlay);

            this.m_Analytic.PushEvent("Retry Pause", 1.0f, this.m_Param);
        }

        void RetryGOEvent()
        {
            this.m_Param.Clear();

            // Same rule as RetryPauseEvent: 0 outside Level mode, otherwise the one-based cached
            // level.
            int levelOnPlay = 0;

            if (this.m_Mode == Mode.Level)
                levelOnPlay = this.m_LevelID + 1;

            this.m_Param["Level"] = levelOnPlay;
            Debug.Log("Retry game over:" + levelOnPlay);

            this.m_Analytic.PushEvent("Retry Game Over", 1.0f, this.m_Param);
        }

        void ClickTabLB()
        {
            this.m_Analytic.PushEvent("Go Leaderboard Tab", 1.0f, null);
        }

        void ClickLBFBLogin()
        {
            this.m_Analytic.PushEvent("Facebook LB Login", 1.0f, null);
        }

        void ClickLBGuestLogin()
        {
            this.m_Analytic.PushEvent("Guest LB Login", 1.0f, null);
        }

        void ClickLeaderboard(Mode mode, LBType type)
        {
            this.m_Param.Clear();

            // The mode goes in as its enum name. The event name is built from the LBType's enum
            // name, so each leaderboard type becomes its own event.
            this.m_Param["Mode"] = mode.ToString();

            string eventName = "LB " + type.ToString();

            this.m_Analytic.PushEvent(eventName, 1.0f, this.m_Param);
            Debug.Log(eventName + ":" + mode);
        }

        void TutDone()
        {
            this.m_Param.Clear();
            // The dictionary is cleared here but not sent; the push passes null.
            this.m_Analytic.PushEvent("Tut Done", 1.0f, null);
            Debug.Log("Tut done");
        }

        void LogPreviewCount(int inScreen, int navBar)
        {
            // Unlike the other events, the counts themselves are pushed as event values rather
            // than 1.0. The int arguments are widened implicitly.
            this.m_Analytic.PushEvent("Shoot In-Screen", inScreen, null);
            this.m_Analytic.PushEvent("Shoot Nav-Bar", navBar, null);
        }

        void OpenHTPIngameEvent()
        {
            this.m_Analytic.PushEvent("Open New How To Play", 1.0f, null);
            Debug.Log("Push HTP ingame event");
        }

        void BuyHunbleBundlePlace(HumblePlace place)
        {
            // Any place other than Popup, including the default value when no place was set, is
            // logged as a shop purchase.
            if (place == HumblePlace.Popup)
            {
                Debug.Log("Buy Humble popup");
                this.m_Analytic.PushEvent("Buy Humble Bundle Popup", 1.0f, null);
            }
            else
            {
                Debug.Log("Buy Humble shop");
                this.m_Analytic.PushEvent("Buy Humble Bundle Shop", 1.0f, null);
            }
        }
    }
}
