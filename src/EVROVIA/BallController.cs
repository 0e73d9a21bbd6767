/*
 * Runs every ball of a shot. It answers game events, keeps a pool of ball entities whose state
 * lives in the shared Components maps, releases the balls one after another along each aim line,
 * and moves them with fixed-step circle casts that bounce off, trigger or stop on obstacles.
 * BehaviourUpdate adds up real time, calls CustomBehaviourFixedUpdate in fixed steps, and then
 * places each transform between the ball's Position0 and Position. The turn ends when every ball
 * of the shot rests at NextStartPos, and TEST_END_TURN is then raised. Skills rewrite the ball
 * counts, speed and colours in the shared BallData until the turn's cleanup undoes them.
 * BehaviourStart must run before any event that touches the effect clones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EVROVIA
{
    /// <summary>
    /// Driven from outside through BehaviourStart, BehaviourUpdate and OnEventRaise. The class
    /// keeps no ball objects of its own, only their instance IDs; every ball's position, direction
    /// and delay or stop flags are read and written in the Components maps under those IDs.
    /// </summary>
    public class BallController : MonoBehaviour, IEventListener, IEventBehaviour
    {
        /// <summary>
        /// Set in BehaviourStart and used to raise turn, position and speed events; it stays null
        /// until then.
        /// </summary>
        private EventController m_EventController;

        [SerializeField]
        private bool m_IsOutScreenPause = false;

        [SerializeField]
        private BallData m_BallData;

        [SerializeField]
        private BallsPrefabData m_BallsPrefabData;

        [SerializeField]
        private Vector3 m_StartDirect;

        [SerializeField]
        private Transform m_ParentBalls;

        /// <summary>
        /// A ball whose closest bounce hit is this object stops. The first ball to stop fixes
        /// NextStartPos.
        /// </summary>
        [SerializeField]
        private GameObject m_StopBallObj;

        [SerializeField]
        private GameObject m_TopWallObj;

        [SerializeField]
        private Text m_TextBallCount;

        [SerializeField]
        private ObstacleController m_ObsController;
        [SerializeField]
        private BallColorData m_BallColor;
        [SerializeField]
        private GameObject m_OneBallEffect;
        [SerializeField]
        private GameObject m_OneBallBreakFx;
        /// <summary>
        /// Clones made once in BehaviourStart and reused every turn for the one-ball trail and
        /// break effects.
        /// </summary>
        private GameObject m_OneBallEffectClone;
        private GameObject m_OneBallBreakFxClone;

        /// <summary>
        /// Fixed buffer for CircleCastNonAlloc, so at most four hits are seen per cast.
        /// </summary>
        private RaycastHit2D[] m_Hits = new RaycastHit2D[4];

        private int[] m_ListBallObjID;

        private Bounds m_BouncingBox;
        /// <summary>
        /// Sized to the camera view in BehaviourStart and read only by the out-of-screen pause
        /// check.
        /// </summary>
        private Bounds m_PauseBox;

        private Vector3 m_CurrentStartPos = Vector3.zero;
        /// <summary>
        /// Where the single skill ball was when it hit a normal brick; the break effect is placed
        /// there when the turn ends.
        /// </summary>
        private Vector3 m_OneBallPos;

        private float m_BallSizeSquare;

        /**
         * public variables
         */

        public Vector3? NextStartPos { get; private set; } = null;

        /**
         * private variables
         */
        private bool m_IsBallRunning;
        private bool m_IsBallSpawning;
        /// <summary>
        /// While true, the end of a shot raises no TEST_END_TURN. It is set by the undo skill and
        /// cleared by a new game or a new shot.
        /// </summary>
        private bool m_IsUndoShot;

        /// <summary>
        /// m_ShotTime is simulated time advanced in fixed steps, m_ShotRealTime is real time added
        /// each frame, and m_RealDelayTime is how far simulated time has run ahead of real time
        /// after a frame's steps.
        /// </summary>
        private float m_ShotTime;
        private float m_ShotRealTime;
        private float m_FixedDeltaTime;
        private float m_RealDelayTime;

        /// <summary>
        /// After 10 seconds of simulated shot time, balls use SpeedX instead of Speed.
        /// HALF_TIME_X_SPEED scales the anti-loop nudge.
        /// </summary>
        private const float TIME_X_SPEED = 10;
        private const float HALF_TIME_X_SPEED = 5;

        private bool m_IsSpeedX;
        /// <summary>
        /// Counts add-ball hits during the current shot. AddBonusBall folds the count into
        /// NumberBallsBonus on the next turn, and undo throws it away.
        /// </summary>
        private int m_BallAddBonus;
        /// <summary>
        /// Normal ball speed saved when the one-ball skill starts, so the speed can be restored
        /// after the skill's slowdown.
        /// </summary>
        private float m_BallSpd = 12f;
        private bool m_IsPlaying = false;
        /// <summary>
        /// Simulated time of the last bounce that involved a hit-point object. The anti-loop nudge
        /// measures from it.
        /// </summary>
        private float m_LastHitTime = 0;
        /// <summary>
        /// Count of fixed steps in this shot; ball spacing at release is measured in these ticks.
        /// </summary>
        private int m_TimeTick = 0;

        /// <summary>
        /// Cosine and sine of 2 degrees, used to turn a ball's direction by 2 degrees when it keeps
        /// entering a black hole along its loop direction.
        /// </summary>
        private float m_AvoidLoopX;
        private float m_AvoidLoopY;

        /// <summary>
        /// Number of aim lines in the current shot; the shot moves GetTotalBalls() * m_LinesCount
        /// entities.
        /// </summary>
        private int m_LinesCount;

        #region One Ball Destroy Skill
        /// <summary>
        /// Counts saved when the one-ball skill replaces the shot with a single ball. ReturnNumBall
        /// and ClearNumBall read them back.
        /// </summary>
        private int m_NumBall;
        private int m_NumBallBonus;
        private int m_NumBallLineDown;
        private int m_NumBallSkills;
        #endregion

        /// <summary>
        /// One switch over the game events this class cares about; events it does not handle fall
        /// to the empty default case.
        /// </summary>
        public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
        {
            switch (gameEvent)
            {
                // New game: bonus and skill counts are reset, all balls are hidden, both skill
                // flags are cleared, and the ball count is shown again.
                case GameEvent.TEST_START_NEW:
                    Systems.HitPoint.StartNew();
                    m_IsUndoShot = false;
                    m_IsPlaying = true;
                    NextStartPos = null;
                    ResetBonusBall();
                    HideAllBalls();
                    m_BallData.IsActiveRaiseDamage = false;
                    m_BallData.IsOneBallDestroy = false;
                    ReturnColorBall();
                    SetTextBallsCount(GetTotalBalls());
                    m_TextBallCount.gameObject.SetActive(true);
                    break;
                case GameEvent.CLICK_RETRY:
                case GameEvent.CONTINUE_AFTER_LOSE:
                    ReturnBallToNormal();
                    break;

                // Turn cleanup. Raise-damage only needs its colour reset. The one-ball skill
                // restores the saved counts and speed, keeps the next shot at the same start
                // point, hides the trail and plays the break effect where the ball hit.
                case GameEvent.TEST_END_TURN:
                    if (m_BallData.IsActiveRaiseDamage)
                    {
                        m_BallData.IsActiveRaiseDamage = false;
                        ReturnColorBall();
                    }
                    if (m_BallData.IsOneBallDestroy)
                    {
                        NextStartPos = m_CurrentStartPos;
                        ReturnNumBall();
                        ReturnColorBall();
                        m_OneBallEffectClone.SetActive(false);
                        m_OneBallEffectClone.GetComponent<TrailRenderer>().enabled = false;
                        m_OneBallBreakFxClone.transform.position = m_OneBallPos;
                        m_OneBallBreakFxClone.SetActive(true);
                        m_OneBallBreakFxClone.GetComponent<ParticleSystem>().Play();
                    }
                    break;
                // m_IsPlaying is checked only here; pausing does not stop ball movement, it only
                // makes this event do nothing.
                case GameEvent.TEST_NEXT_TURN:
                    if (!m_IsPlaying)
                    {
                        break;
                    }
                    Systems.HitPoint.NewTurn(false);
                    // Adds this shot's add-ball hits to the bonus count before the count is shown.
                    AddBonusBall();
                    HideAllBalls();
                    m_TextBallCount.gameObject.SetActive(true);

                    // Until the tutorial is done, every shot starts at x = 0.
                    if (!Systems.Tutorial.IsDoneTutorial())
                    {
                        m_CurrentStartPos.x = 0;
                        NextStartPos = m_CurrentStartPos;
                    }

                    // If TEST_END_TURN has already run, both flags are false and these blocks are
                    // skipped, so the cleanup happens once.
                    if (m_BallData.IsActiveRaiseDamage)
                    {
                        m_BallData.IsActiveRaiseDamage = false;
                        ReturnColorBall();
                    }
                    if (m_BallData.IsOneBallDestroy)
                    {
                        NextStartPos = m_CurrentStartPos;
                        ReturnNumBall();
                        ReturnColorBall();
                        m_OneBallEffectClone.SetActive(false);
                        m_OneBallEffectClone.GetComponent<TrailRenderer>().enabled = false;
                        m_OneBallBreakFxClone.transform.position = m_OneBallPos;
                        m_OneBallBreakFxClone.SetActive(true);
                        m_OneBallBreakFxClone.GetComponent<ParticleSystem>().Play();
                    }

                    SetTextBallsCount(GetTotalBalls());
                    break;
                // Expected params: [0] is the start position, [1] a direction that is replaced by
                // the first entry of [2], and [2] the list of per-line directions. A different
                // type or count throws when cast or indexed.
                case GameEvent.TEST_SHOT_BALL:
                    m_IsUndoShot = false;
                    Vector3 startPos = (Vector3)param[0];
                    Vector3 startDirect = (Vector3)param[1];
                    List<Vector3> listBallDirects = (List<Vector3>)param[2];
                    startDirect = listBallDirects[0];
                    StartCoroutine(IE_DelayRunBall(startDirect, startPos, listBallDirects));
                    if (m_BallData.IsOneBallDestroy)
                    {
                        // The single skill ball moves at two thirds of the saved speed, so the
                        // default 12 becomes 8. MoveAllBallBack and ReturnNumBall restore
                        // m_BallSpd.
                        m_BallData.Speed = (m_BallSpd / 1.5f);
                        m_OneBallEffectClone.GetComponent<TrailRenderer>().enabled = true;
                        m_OneBallEffectClone.SetActive(true);
                    }
                    break;
                case GameEvent.TEST_BALLS_BACK:
                    MoveAllBallBack();
                    break;
                // Game end: stops play, hides the count and all balls, and puts the base ball
                // count back without extras.
                case GameEvent.TEST_GAME_OVER:
                case GameEvent.TEST_WIN:
                    m_IsPlaying = false;
                    m_TextBallCount.gameObject.SetActive(false);
                    ClearNumBall();
                    HideAllBalls();
                    break;
                case GameEvent.SKILL_ADD_BALLS:
                    SetTextBallsCount(GetTotalBalls());
                    break;
                // Undo: this shot raises no end-turn event and its add-ball hits are dropped.
                // Every ball is sent back to the shot's start point, which is announced so the
                // launcher can reset, and shooting is unlocked.
                case GameEvent.SKILL_UNDO_SHOT:
                    m_IsUndoShot = true;
                    m_IsBallSpawning = false;
                    m_BallAddBonus = 0;
                    NextStartPos = m_CurrentStartPos;
                    m_EventController.RaiseEvent(GameEvent.RESET_STARTPOS_UNDO, this, m_CurrentStartPos);
                    MoveAllBallBack();
                    SetTextBallsCount(GetTotalBalls());
                    m_OneBallEffectClone.SetActive(false);
                    m_BallData.IsLockShoot = false;
                    break;
                case GameEvent.CLICK_MENU:
                    m_IsPlaying = false;
                    m_TextBallCount.gameObject.SetActive(false);
                    HideAllBalls();

                    ClearNumBall();
                    break;
                case GameEvent.CLICK_PAUSE:
                    m_IsPlaying = false;
                    break;
                case GameEvent.CLICK_CLOSE_PAUSE:
                    m_IsPlaying = true;
                    break;
                case GameEvent.RESHOW_TEXT_BALL_COUNT:
                case GameEvent.STEP_LINE_DOWN:
                    SetTextBallsCount(GetTotalBalls());
                    break;
                case GameEvent.SKILL_1_BALL_DESTROY:
                    SetOneBallDestroySkill();
                    SetTextBallsCount(GetTotalBalls());
                    break;

                case GameEvent.SKILL_RAISE_BALL_DAMAGE:
                    SetSkillRaiseBallDam();
                    break;
                // Shooting stays locked while the how-to-play or shop popup is open.
                case GameEvent.CLICK_HTP:
                case GameEvent.OPEN_POPUP_SHOP:
                    m_BallData.IsLockShoot = true;
                    break;
                case GameEvent.CLICK_CLOSE_HTP:
                case GameEvent.CLOSE_POPUP_SHOP:
                    // Closing the popup unlocks shooting only if no shot is in flight.
                    if (!m_IsBallRunning)
                    {
                        m_BallData.IsLockShoot = false;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// One-time setup, to run before any shot. The view box is 2 * orthographicSize high and
        /// aspect times that wide; orthographicSize 8 with aspect 0.5625 gives 16 by 9, with depth
        /// 10. The effect clones are created hidden and a pool for one aim line is built.
        /// </summary>
        public void BehaviourStart(EventController eventController)
        {
            m_EventController = eventController;

            PrefabHelper.SetUpPrefab(m_BallData.Prefab);

            Camera cam = Camera.main;
            float height = cam.orthographicSize * 2.0f;
            float width = cam.aspect * height;
            Vector3 center = cam.transform.position;
            center.z = 0;

            m_BouncingBox = new Bounds(center, new Vector3(width, height, 10));
            m_PauseBox = new Bounds(center, new Vector3(width, height, 10));

            m_BallSizeSquare = m_BallData.Radius * m_BallData.Radius;
            m_NumBall = m_BallData.NumberBalls;
            m_IsBallRunning = false;
            m_AvoidLoopX = Mathf.Cos(2 * Mathf.Deg2Rad);
            m_AvoidLoopY = Mathf.Sin(2 * Mathf.Deg2Rad);



            m_OneBallEffectClone = Instantiate(m_OneBallEffect);
            m_OneBallEffectClone.SetActive(false);

            m_OneBallBreakFxClone = Instantiate(m_OneBallBreakFx);
            m_OneBallBreakFxClone.SetActive(false);

            UpdateListBallsMap(1);
        }

        /// <summary>
        /// Practice gives 1 ball, Level 50, and any other mode 100. The value is also saved in
        /// m_NumBall, so ClearNumBall restores it.
        /// </summary>
        public void SetModeData(BallData balLData, BallLinePreviewData ballLineData, Mode mode)
        {
            Debug.Log("Set mode data");
            m_BallData = balLData;
            if (mode == Mode.Practice)
            {
                m_BallData.NumberBalls = 1;
            }
            else if (mode == Mode.Level)
            {
                m_BallData.NumberBalls = 50;
            }
            else
            {
                m_BallData.NumberBalls = 100;
            }
            m_NumBall = m_BallData.NumberBalls;
        }

        public Vector3 GetCurrentStartPos()
        {
            return m_CurrentStartPos;
        }



        /// <summary>
        /// A count of zero or less hides the label instead of showing 0.
        /// </summary>
        private void SetTextBallsCount(int ballsCount)
        {
            if (ballsCount <= 0)
            {
                SetGameObjectActive(m_TextBallCount.gameObject, false);
            }
            else
            {
                m_TextBallCount.text = StringHelper.GetNumber(ballsCount);
                SetGameObjectActive(m_TextBallCount.gameObject, true);
            }
        }


        /// <summary>
        /// Calls SetActive only when the state really changes.
        /// </summary>
        private void SetGameObjectActive(GameObject obj, bool isActive)
        {
            if (obj.activeSelf != isActive)
            {
                obj.SetActive(isActive);
            }
        }

        /// <summary>
        /// Balls fired along each aim line: the sum of the base, bonus, skill and line-down counts.
        /// </summary>
        private int GetTotalBalls()
        {
            return m_BallData.NumberBalls + m_BallData.NumberBallsBonus + m_BallData.NumberBallsSkill +
                m_BallData.NumberBallLineDown;
        }

        /// <summary>
        /// Grows the pool to GetTotalBalls() * linesCount entities and never shrinks it. Example:
        /// 20 balls on 3 lines need 60, so with 40 already pooled, 20 are cloned. Each new ball
        /// starts inactive at the origin and is registered in the active, transform and ball maps.
        /// Then every pooled ball gets the current sprite.
        /// </summary>
        private void UpdateListBallsMap(int linesCount)
        {
            // Get current number entities
            m_ListBallObjID = Components.MapBall.GetArrayObjID();

            Vector3 pos0 = Vector3.zero;
            m_StartDirect = Vector3.one;

            int maxNewEntities = GetTotalBalls() * linesCount;

            // Starts at the current pool size, so nothing is cloned when the pool is already big
            // enough.
            for (int i = m_ListBallObjID.Length; i < maxNewEntities; i++)
            {
                GameObject obj = PrefabHelper.Clone(m_BallData.Prefab);
                int objID = obj.GetInstanceID();
                obj.name = i.ToString();
                obj.transform.position = pos0;
                SpriteRenderer spriteRenderer = obj.GetComponent<SpriteRenderer>();
                obj.transform.SetParent(m_ParentBalls);

                Components.MapIsActive.Add(objID, new IsActiveComponent(obj, false));
                Components.MapTransform.Add(objID, new TransformComponent(obj.transform));
                Components.MapBall.Add(objID, new BallComponent(m_StartDirect, true, false, spriteRenderer));
            }

            // Read again so the array includes the entities just added.
            m_ListBallObjID = Components.MapBall.GetArrayObjID();
            for (int x = 0; x < m_ListBallObjID.Length; x++)
            {
                int objID = m_ListBallObjID[x];
                BallComponent ball = Components.MapBall.Get(objID);
                if (ball.Renderer != null && ball.Renderer.sprite != m_BallsPrefabData.currentSprite)
                {
                    ball.Renderer.sprite = m_BallsPrefabData.currentSprite;
                }
            }
        }

        /// <summary>
        /// Shot coroutine. Every ball of every line is reset to the start point as delayed and
        /// hidden. After seven frames, the first ball of each line is released;
        /// CustomBehaviourFixedUpdate then releases the rest. HideAllBalls stops this coroutine if
        /// it runs before the release.
        /// </summary>
        IEnumerator IE_DelayRunBall(Vector3 startDirect, Vector3 startPos, List<Vector3> listDirects)
        {
            int linesCount = listDirects.Count;
            m_LinesCount = linesCount;

            UpdateListBallsMap(linesCount);

            // Cleared so that the first ball to reach the stop wall sets the new start point.
            NextStartPos = null;
            m_CurrentStartPos = startPos;
            m_StartDirect = startDirect;

            m_ShotTime = 0.0f;
            m_ShotRealTime = 0.0f;
            m_RealDelayTime = 0.0f;
            // Length of one simulated step; a FixedUpdateRate of 60 gives 1/60 s.
            m_FixedDeltaTime = 1.0f / m_BallData.FixedUpdateRate;
            m_TimeTick = 0;

            m_IsSpeedX = false;
            Vector3 normDirect = m_StartDirect.normalized;

            m_ListBallObjID = Components.MapBall.GetArrayObjID();
            int totalBalls = GetTotalBalls();
            SetTextBallsCount(totalBalls);


            for (int i = 0; i < totalBalls; i++)
            {
                for (int line = 0; line < linesCount; line++)
                {
                    int indx = i + line * totalBalls;
                    int objID = m_ListBallObjID[indx];

                    // Reset ball position to start position
                    BallComponent ball = Components.MapBall.Get(objID);
                    Transform transform = Components.MapTransform.Get(objID).Value;
                    IsActiveComponent isActive = Components.MapIsActive.Get(objID);

                    transform.position = startPos;
                    ball.Position = startPos;
                    ball.Position0 = startPos;
                    isActive.Value = false;
                    ball.Direct = listDirects[line];
                    ball.IsDelay = true;
                    ball.IsStop = false;
                    ball.LastHitObjID = 0;
                }
            }


            // Delay some ticks to wait for destroy balls
            yield return null;
            yield return null;
            yield return null;
            yield return null;
            yield return null;
            yield return null;
            yield return null;

            m_IsBallRunning = true;
            m_IsBallSpawning = true;

            // The first ball of each line is at index line * totalBalls. Its TickStart is the next
            // tick, which is the tick the next fixed step will reach.
            for (int i = 0; i < linesCount; i++)
            {
                int indx = i * totalBalls;
                int objID = m_ListBallObjID[indx];
                BallComponent ball = Components.MapBall.Get(objID);
                Components.MapIsActive.Get(objID).Value = true;
                ball.IsDelay = false;
                ball.TickStart = m_TimeTick + 1;
            }
            m_LastHitTime = m_ShotTime;

            // Shows how many balls are still waiting; with 10 balls the label reads 9.
            SetTextBallsCount(totalBalls - 1);

            int lastBallID = m_ListBallObjID[totalBalls - 1];
            Components.MapIsActive.Get(lastBallID).Value = true;
        }

        /// <summary>
        /// Runs fixed steps until simulated time passes real time. It then places each released,
        /// visible ball part of the way from Position0 to Position, so movement looks smooth
        /// between steps.
        /// </summary>
        public void BehaviourUpdate()
        {
            if (!m_IsBallRunning)
            {
                return;
            }

            float deltaTime = Time.deltaTime;
            m_ShotRealTime += deltaTime;

            int maxBalls = GetTotalBalls() * m_LinesCount;

            while (m_ShotTime <= m_ShotRealTime)
            {
                // True only for the frame's last step. That step keeps its previous position in
                // Position0, which gives the interpolation below a segment to move along.
                bool isPreUpdate = (m_ShotTime + m_FixedDeltaTime > m_ShotRealTime);
                CustomBehaviourFixedUpdate(m_FixedDeltaTime, isPreUpdate);

                // A step can end the shot; returning here skips interpolating balls that were just
                // hidden.
                if (!m_IsBallRunning)
                {
                    return;
                }
            }

            // Lies in (0, step]. Example: a 0.02 step that is 0.005 ahead gives realDelta 0.015,
            // so the transform moves speed * 0.015 from Position0 toward Position.
            m_RealDelayTime = m_ShotTime - m_ShotRealTime;
            float realSpeed = m_BallData.Speed;
            // Uses the same 10-second switch to SpeedX as the fixed step, so interpolation matches
            // the simulated distance.
            if (m_ShotTime >= TIME_X_SPEED)
            {
                realSpeed = m_BallData.SpeedX;
            }

            float realDelta = m_FixedDeltaTime - m_RealDelayTime;

            for (int i = 0; i < maxBalls; i++)
            {
                int objID = m_ListBallObjID[i];
                BallComponent ball = Components.MapBall.Get(objID);
                if (ball.IsDelay)
                {
                    continue;
                }

                bool isActive = Components.MapIsActive.Get(objID).Value;
                if (!isActive)
                {
                    continue;
                }

                TransformComponent trans = Components.MapTransform.Get(objID);
                // Add Interpolation
                trans.Value.position = Vector3.MoveTowards(ball.Position0, ball.Position,
                    realSpeed * realDelta);
            }
            if (m_BallData.IsOneBallDestroy)
            {
                m_OneBallEffectClone.transform.position = Components.MapTransform.Get(m_ListBallObjID[0]).Value.position;
            }
        }

        /// <summary>
        /// Left empty; ball steps come from BehaviourUpdate's own loop through
        /// CustomBehaviourFixedUpdate.
        /// </summary>
        public void BehaviourFixedUpdate(float deltaTime)
        {
        }

        /// <summary>
        /// One simulated step. It advances time and the tick, switches to SpeedX after 10 seconds,
        /// releases the next waiting ball on each line, moves every released ball, and ends the
        /// shot once all of them are parked at NextStartPos.
        /// </summary>
        public void CustomBehaviourFixedUpdate(float deltaTime, bool isPreUpdate)
        {
            if (!m_IsBallRunning)
            {
                return;
            }


            float speed = m_BallData.Speed;
            float radius = m_BallData.Radius;
            LayerMask layer = m_BallData.CollideLayer;

            m_ShotTime += deltaTime;
            m_TimeTick++;
            if (m_ShotTime >= TIME_X_SPEED)
            {
                speed = m_BallData.SpeedX;
                if (!m_IsSpeedX)
                {
                    // SPEED_UP is raised once per shot, guarded by m_IsSpeedX, which each shot
                    // resets.
                    m_EventController.RaiseEvent(GameEvent.SPEED_UP, this);
                    m_IsSpeedX = true;
                }
            }

            float deltaMove = deltaTime * speed;

            int totalEntities = GetTotalBalls();

            if (m_IsBallSpawning)
            {
                int ticksDistance = m_BallData.TickDist2Balls;

                for (int i = 0; i < totalEntities; i++)
                {
                    int objID = m_ListBallObjID[i];
                    BallComponent ball = Components.MapBall.Get(objID);
                    TransformComponent ballTrans = Components.MapTransform.Get(objID);

                    if (i >= 1)
                    {
                        int prevObjID = m_ListBallObjID[i - 1];
                        BallComponent prevBall = Components.MapBall.Get(prevObjID);

                        // Waiting for next ball
                        if (ball.IsDelay && !prevBall.IsDelay)
                        {
                            // Example: with TickDist2Balls 3 and the previous ball released at
                            // tick 10, this ball goes at tick 13.
                            int ticks = m_TimeTick - prevBall.TickStart;
                            if (prevBall.IsStop || ticks >= ticksDistance)
                            {
                                ball.IsDelay = false;
                                ball.TickStart = m_TimeTick;
                                Components.MapIsActive.Get(objID).Value = true;

                                // Move same sequences balls too
                                for (int line = 1; line < m_LinesCount; line++)
                                {
                                    int seqIndex = i + line * totalEntities;
                                    int seqBallID = m_ListBallObjID[seqIndex];
                                    BallComponent seqBall = Components.MapBall.Get(seqBallID);

                                    seqBall.IsDelay = false;
                                    seqBall.TickStart = m_TimeTick;
                                    Components.MapIsActive.Get(seqBallID).Value = true;
                                }

                                // Balls still waiting: with 10 balls, releasing index 4 leaves 5.
                                SetTextBallsCount(totalEntities - i - 1);
                                break;
                            }
                        }
                    }

                    // Break if found delayed ball
                    if (ball.IsDelay)
                    {
                        break;
                    }

                    // Is ares all of balls been actived
                    if (i == totalEntities - 1)
                    {
                        m_IsBallSpawning = false;
                        SetTextBallsCount(0);
                    }
                }
            }

            /**
             * Avoid ball loop hit with 1 point
             */
            totalEntities = GetTotalBalls() * m_LinesCount;
            // Counts balls resting exactly on NextStartPos. When it equals every entity of the
            // shot, the turn ends.
            int totalStop = 0;

            for (int i = 0; i < totalEntities; i++)
            {
                int objID = m_ListBallObjID[i];
                BallComponent ball = Components.MapBall.Get(objID);
                Transform trans = Components.MapTransform.Get(objID).Value;
                IsActiveComponent isActive = Components.MapIsActive.Get(objID);

                // Stop update ball direction
                if (ball.IsDelay)
                {
                    continue;
                }

                // Move Stop ball to initial position
                if (ball.IsStop)
                {
                    if (NextStartPos != null)
                    {
                        // Is real Stop at target position
                        if (ball.Position == NextStartPos.Value)
                        {
                            ball.Position0 = ball.Position;
                            totalStop++;
                            // Hidden once parked at the start point.
                            isActive.Value = false;
                        }
                        else
                        {
                            MoveStopBallToTarget(ball, trans, deltaMove, NextStartPos.Value);
                        }

                        continue;
                    }
                }

                // Update new position
                ball.Position0 = ball.Position;
                // Moves the ball through this step's collisions, writes ball.Position, and keeps
                // the returned direction for the next step.
                ball.Direct = MoveBallCircleCastLoop(objID, ball, trans, deltaMove, radius, (int)layer);

                if (!isPreUpdate)
                {
                    ball.Position0 = ball.Position;
                }
            }

            // End this turn
            if (totalStop == totalEntities)
            {
                m_IsBallRunning = false;
                if (!m_IsUndoShot)
                {
                    if (Systems.Tutorial.IsDoneTutorial())
                    {
                        m_EventController.RaiseEvent(GameEvent.TEST_END_TURN, this, NextStartPos.Value);
                    }
                    else
                    {
                        Vector3 pos = NextStartPos.Value;
                        pos.x = 0;
                        m_EventController.RaiseEvent(GameEvent.TEST_END_TURN, this, pos);
                    }
                }
            }
        }

        /// <summary>
        /// Recall: if no ball has reached the stop wall yet, the shot's start becomes NextStartPos
        /// and is announced. Every pooled ball is then marked stopped and not delayed, so later
        /// fixed steps slide them home. Normal speed is restored.
        /// </summary>
        private void MoveAllBallBack()
        {
            if (NextStartPos == null)
            {
                NextStartPos = m_CurrentStartPos;
                m_EventController.RaiseEvent(GameEvent.UPDATE_NEXT_POS, this, NextStartPos.Value);
            }

            int totalEntities = m_ListBallObjID.Length;
            for (int i = 0; i < totalEntities; i++)
            {
                int objID = m_ListBallObjID[i];
                BallComponent ball = Components.MapBall.Get(objID);
                ball.IsDelay = false;
                ball.IsStop = true;
            }
            m_BallData.Speed = m_BallSpd;
        }

        /// <summary>
        /// Single-ball recall used by ball-back obstacles. The same NextStartPos fallback applies,
        /// but speed is left unchanged.
        /// </summary>
        private void MoveBallBack(int ballObjID)
        {
            if (NextStartPos == null)
            {
                NextStartPos = m_CurrentStartPos;
                m_EventController.RaiseEvent(GameEvent.UPDATE_NEXT_POS, this, NextStartPos.Value);
            }

            BallComponent ball = Components.MapBall.Get(ballObjID);

            ball.IsDelay = false;
            ball.IsStop = true;  
        }
        /// <summary>
        /// Moves a stopped ball at most deltaMove toward the target. Position0 keeps the previous
        /// point so BehaviourUpdate can interpolate the slide.
        /// </summary>
        private void MoveStopBallToTarget(BallComponent ball, Transform trans, float deltaMove, Vector3 target)
        {
            trans.rotation = Quaternion.identity;
            ball.Position0 = ball.Position;
            ball.Position = Vector3.MoveTowards(ball.Position, target, deltaMove);
        }



        /// <summary>
        /// True when |f1| lies strictly within delta of |f2|. Example: normal (0.9, 0.4) with delta
        /// 0.6 gives 0.9 inside (-0.2, 1.0), so true; (1, 0) gives 1 outside (-0.6, 0.6), so false.
        /// </summary>
        private bool IsAbsNearEqual(float f1, float f2, float delta)
        {
            f1 = Mathf.Abs(f1);
            f2 = Mathf.Abs(f2);

            return f1 > (f2 - delta) && f1 < (f2 + delta);
        }

        /// <summary>
        /// Moves a ball by deltaMove along its direction by casting its circle. On a bounce, the
        /// distance to the hit is subtracted and the cast repeats from the contact point with the
        /// reflected direction, up to 10 casts. It returns the final direction and writes
        /// ball.Position, except when the off-screen pause check holds the ball back.
        /// </summary>
        private Vector3 MoveBallCircleCastLoop(int ballObjID, 
            BallComponent ball, Transform trans, float deltaMove, float radius, int layer)
        {
            Vector3 direct = ball.Direct;
            Vector3 start = ball.Position;

            int totalHit = 0;
            int count = 0;

            Vector3 finalPos = start;
            Vector3 finalDir = direct;
            Vector2 hitPoint = Vector2.one;
            Vector2 hitNormal = Vector2.one;
            do
            {
                // Stops casting once bounces have used up the whole step distance.
                if (deltaMove <= 0.0f)
                {
                    break;
                }

                count++;
                // Caps the casts in one step at 10 so a ball caught in a corner cannot loop
                // forever.
                if (count > 10)
                {
                    if (Application.isEditor)
                    {
                    }
                    break;
                }

                totalHit = Physics2D.CircleCastNonAlloc(start, radius, direct,
                    m_Hits, deltaMove, layer);

                if (totalHit > 0)
                {
                    // m_Hits[0] is the starting guess for the bounce. centroid is the circle's
                    // centre at contact, so later casts start from a spot that touches nothing.
                    RaycastHit2D closestHit = m_Hits[0];
                    hitNormal = closestHit.normal;
                    hitPoint = closestHit.centroid;

                    // Squared distances are enough here, since they are only compared with each
                    // other.
                    float distance = ((Vector2)start - hitPoint).sqrMagnitude;
                    int moreCount = 0;
                    bool isHitBlackHole = false;
                    bool isHitAnyHitPoint = false;

                    for (int i = 0; i < totalHit; i++)
                    {
                        int hitObjID = m_Hits[i].collider.gameObject.GetInstanceID();

                        bool isAddBall = Components.MapAddBall.IsContain(hitObjID);
                        bool isChangeDir = Components.MapChangeDirection.IsContain(hitObjID);
                        bool isBlackHole = Components.MapHole.IsContain(hitObjID);
                        bool isLaser = Components.MapLaser.IsContain(hitObjID);
                        bool isHitPoint = Components.MapHitPoint.IsContain(hitObjID);
                        bool isBallBack = Components.MapBallBack.IsContain(hitObjID);
                        bool isChangeState = Components.MapChangeState.IsContain(hitObjID);

                        // Ball-back obstacle: it is activated and notified, the ball is recalled,
                        // and the method returns at once, so the ball's position is not updated in
                        // this step.
                        if (isBallBack)
                        {
                            Components.MapBallBack.Get(hitObjID).IsActivated = true;
                            m_ObsController.OnBallHit(hitObjID, ballObjID);
                            MoveBallBack(ballObjID);


                            return Vector3.down;
                        }
                        else if (isLaser)
                        {
                            if (ball.LastHitObjID != hitObjID)
                            {
                                ball.LastHitObjID = hitObjID;
                                m_ObsController.OnBallHit(hitObjID, ballObjID);
                            }
                        }
                        else
                        {
                            /**
                             * Special Skill
                             */
                            if (m_BallData.IsOneBallDestroy)
                            {
                                bool isOnNormalBrick = false;
                                if (!isHitPoint)
                                {
                                    isOnNormalBrick = true;
                                    if (isAddBall)
                                    {
                                        m_BallAddBonus++;
                                        isOnNormalBrick = false;
                                    }
                                }
                                else
                                {
                                    if (isChangeState)
                                    {
                                        if (Components.MapChangeState.Get(hitObjID).IsLock)
                                        {
                                            isOnNormalBrick = true;
                                        }
                                    }
                                }
                                if (isOnNormalBrick)
                                {
                                    m_OneBallPos = Components.MapTransform.Get(ballObjID).Value.position;
                                    HideAllBalls();
                                    m_EventController.RaiseEvent(GameEvent.TEST_END_TURN, this, m_CurrentStartPos);
                                }
                                else
                                {
                                    m_ObsController.OnBallHit(hitObjID, ballObjID);
                                    continue;
                                }
                            }

                            isHitAnyHitPoint = isHitAnyHitPoint || isHitPoint;

                            // Add-ball pickups and direction changers are reported and never
                            // bounce the ball.
                            if (isAddBall || isChangeDir)
                            {
                                /**
                                 * Change physics engine
                                 */
                                ball.LastHitObjID = hitObjID;
                                m_ObsController.OnBallHit(hitObjID, ballObjID);

                                if (isAddBall)
                                {
                                    m_BallAddBonus++;
                                }

                                // The ball restarts from the contact point with the remaining
                                // distance and a new direction: y from AngleY and a random x in
                                // [AngleMinX, AngleMaxX], normalized. Example: AngleY 1 and x 0.5
                                // give (0.447, 0.894).
                                if (isChangeDir)
                                {
                                    ChangeDirectionComponent changeDirComp = Components.MapChangeDirection.Get(hitObjID);
                                    deltaMove -= closestHit.distance;
                                    start = hitPoint;
                                    direct = Vector3.zero;
                                    direct.y = changeDirComp.AngleY;
                                    direct.x = UnityEngine.Random.Range(changeDirComp.AngleMinX, changeDirComp.AngleMaxX);
                                    direct = direct.normalized;
                                }
                            }
                            else if (isBlackHole)
                            {
                                HoleComponent holeComp = Components.MapHole.Get(hitObjID);
                                isHitBlackHole = holeComp.IsBlackHole;

                                // If the direction is within 0.5 of the hole's LoopDirect on both
                                // axes, it is turned 2 degrees counter-clockwise by the rotation
                                // formula. Example: (1, 0) becomes (0.9994, 0.0349).
                                if (isHitBlackHole)
                                {
                                    ball.LastHitObjID = hitObjID;
                                    m_ObsController.OnBallHit(hitObjID, ballObjID);

                                    /**
                                     * Check black hole loop, avoid looping by adding small angle
                                     */
                                    Vector3 diff = direct - holeComp.LoopDirect;
                                    if (Mathf.Abs(diff.x) < 0.5f && Mathf.Abs(diff.y) < 0.5f)
                                    {
                                        float x = direct.x * m_AvoidLoopX - direct.y * m_AvoidLoopY;
                                        float y = direct.y * m_AvoidLoopX + direct.x * m_AvoidLoopY;
                                        direct.x = x;
                                        direct.y = y;
                                        direct = direct.normalized;
                                    }
                                }
                            }
                            else
                            {
                                Vector2 normal = m_Hits[i].normal;

                                /**
                                 * Handle hit 4 connect side point, right angle on hit point
                                 */
                                if (Components.MapHitPoint.IsContain(hitObjID)
                                    || (Components.MapStaticObs.IsContain(hitObjID)
                                    && !Components.MapRotate.IsContain(hitObjID)))
                                {
                                    if (IsAbsNearEqual(normal.x, normal.y, 0.6f))
                                    {
                                        float new_x_y = Mathf.Max(Mathf.Abs(normal.x), Mathf.Abs(normal.y));

                                        normal.x = Mathf.Sign(normal.x) * new_x_y;
                                        normal.y = Mathf.Sign(normal.y) * new_x_y;
                                        normal = normal.normalized;
                                    }
                                }

                                // Only surfaces facing against the motion, at 90 degrees or more
                                // from the direction, bounce the ball; contacts it is leaving are
                                // ignored.
                                float angleInDeg = Vector3.Angle(normal, direct);
                                if (angleInDeg >= 90)
                                {
                                    float distanceN = ((Vector2)start - m_Hits[i].centroid).sqrMagnitude;
                                    // Keeps the nearest contact. Contacts at exactly the same
                                    // distance add their normals and centroids, so two faces
                                    // meeting at a corner, with normals (1, 0) and (0, 1), reflect
                                    // the ball off the combined (1, 1).
                                    if (moreCount == 0)
                                    {
                                        /**
                                         * Select closest normal vector
                                         */
                                        closestHit = m_Hits[i];
                                        distance = distanceN;
                                        hitNormal = normal;
                                        hitPoint = m_Hits[i].centroid;
                                        moreCount++;
                                        
                                    }
                                    else if (distance == distanceN)
                                    {
                                        /**
                                         * In case normal vector 90 degree, move more 
                                         */
                                        hitNormal += normal;
                                        hitPoint += m_Hits[i].centroid;
                                        moreCount++;
                                    }
                                    else if (distance > distanceN)
                                    {
                                        closestHit = m_Hits[i];
                                        distance = distanceN;
                                        hitNormal = normal;
                                        hitPoint = m_Hits[i].centroid;
                                        moreCount = 1;
                                    }

                                    // Every facing surface is reported to the obstacle controller,
                                    // including ones that did not win the closest-hit choice.
                                    ball.LastHitObjID = hitObjID;
                                    m_ObsController.OnBallHit(hitObjID, ballObjID);
                                }
                            }
                        }
                    }

                    // The hit object may have changed the ball. The cast repeats from
                    // ball.Position, which still holds the position at the start of the step, with
                    // the possibly turned direction; this counts toward the 10-cast cap.
                    if (isHitBlackHole)
                    {
                        start = ball.Position;
                        trans.position = ball.Position;
                        continue;
                    }

                    // Nothing bounced, because only pass-through objects were touched, so the ball
                    // travels straight for the remaining distance.
                    if (moreCount == 0)
                    {
                        finalPos = start + direct * deltaMove;

                        break;
                    }

                    // Averages the centroids of contacts that tied on distance; a single hit is
                    // divided by 1.
                    hitPoint /= moreCount;
                    deltaMove -= closestHit.distance;

                    if (!isHitBlackHole)
                    {
                        direct = Vector3.Reflect(direct, hitNormal).normalized;
                    }

                    start = hitPoint;

                    // The stop wall parks the ball at the shot's start height. The first ball to
                    // arrive sets NextStartPos and announces it, and all later balls slide there.
                    int hitStopObjID = closestHit.transform.gameObject.GetInstanceID();
                    if (hitStopObjID == m_StopBallObj.GetInstanceID())
                    {
                        ball.IsStop = true;
                        trans.rotation = Quaternion.identity;
                        start.y = m_CurrentStartPos.y;
                        ball.Position = start;
                        ball.Position0 = start;
                        finalPos = start;

                        if (NextStartPos == null)
                        {
                            NextStartPos = start;
                            m_EventController.RaiseEvent(GameEvent.UPDATE_NEXT_POS, this, NextStartPos.Value);
                        }

                        break;
                    }
                    else
                    {
                        // Anti-loop nudge: after 12 seconds, a bounce that hits no hit point, 3 or
                        // more seconds after the last one that did, pushes the smaller direction
                        // component 0.1 further from zero. After 15 seconds a further 0.1 * (t -
                        // 10) / 5 is added. Example: t = 20 adds 0.3, so (0.1, -0.995) becomes
                        // (0.4, -0.995), normalized (0.373, -0.928). Mathf.Sign(0) is 1, so a zero
                        // component becomes positive.
                        if (!isHitAnyHitPoint)
                        {
                            float deltaTimeMoov = m_ShotTime - m_LastHitTime;
                            if (m_ShotTime > 12 && deltaTimeMoov > 3)
                            {
                                bool isChangeX = false;
                                float tempX = direct.y;

                                if (Mathf.Abs(direct.x) < Mathf.Abs(direct.y))
                                {
                                    isChangeX = true;
                                    tempX = direct.x;
                                }

                                tempX += 0.1f * Mathf.Sign(tempX);
                                if (m_ShotTime > 15)
                                {
                                    tempX += 0.1f * (m_ShotTime - TIME_X_SPEED) / HALF_TIME_X_SPEED * Mathf.Sign(tempX);
                                }

                                if (isChangeX)
                                {
                                    direct.x = tempX;
                                }
                                else
                                {
                                    direct.y = tempX;
                                }

                                direct = direct.normalized;
                            }
                        }
                        else
                        {
                            // A bounce that involves a hit point restarts the anti-loop timer.
                            m_LastHitTime = m_ShotTime;
                        }
                    }
                }
                else
                {
                    finalPos = start + direct * deltaMove;

                    break;
                }

            } while (totalHit > 0);
            
            // Debug trap: the ball keeps its old position and rotation, outside the editor the
            // game is frozen with timeScale 0, and rays are drawn for inspection.
            if (m_IsOutScreenPause && !m_PauseBox.Contains(finalPos))
            {
                if (Application.isEditor)
                {
                }
                else
                {
                    Time.timeScale = 0;
                }

                Debug.Log("Out of screen", trans.gameObject);
                Debug.DrawRay(finalPos, direct, Color.red);
                Debug.DrawRay(start, finalDir, Color.green);
            }
            else
            {
                // Only the simulated position is set here; BehaviourUpdate moves the transform by
                // interpolation. The sprite's up axis is turned to face the direction of travel.
                ball.Position = finalPos;
                trans.up = direct;
            }

            return direct;
        }



        /// <summary>
        /// Does nothing before the pool exists. Otherwise it stops every coroutine on this
        /// component, including a pending shot release, hides every pooled ball and ends the
        /// running shot.
        /// </summary>
        private void HideAllBalls()
        {
            if (m_ListBallObjID == null || m_ListBallObjID.Length == 0)
            {
                return;
            }
            StopAllCoroutines();
            m_ListBallObjID = Components.MapBall.GetArrayObjID();
            for (int i = 0; i < m_ListBallObjID.Length; i++)
            {
                int objID = m_ListBallObjID[i];
                IsActiveComponent isActive = Components.MapIsActive.Get(objID);
                isActive.Value = false;
            }
            m_IsBallRunning = false;
        }

        #region Special Skill
        /// <summary>
        /// Drops add-ball hits not yet counted, together with the bonus and skill ball counts, for
        /// a new game.
        /// </summary>
        private void ResetBonusBall()
        {
            m_BallAddBonus = 0;
            m_BallData.NumberBallsBonus = 0;
            m_BallData.NumberBallsSkill = 0;
        }

        /// <summary>
        /// Example: 3 add-ball hits this shot and a bonus of 5 give a bonus of 8.
        /// </summary>
        private void AddBonusBall()
        {
            m_BallData.NumberBallsBonus += m_BallAddBonus;
            m_BallAddBonus = 0;
        }

        #region One Ball Destroy
        /// <summary>
        /// Saves all four counts and the speed, then makes the next shot a single ball and colours
        /// every pooled ball. Counts added to the zeroed fields while the skill is active are added
        /// on top of the saved values by ReturnNumBall.
        /// </summary>
        private void SetOneBallDestroySkill()
        {
            Debug.Log("Set one ball destroy");
            m_NumBall = m_BallData.NumberBalls;
            m_NumBallBonus = m_BallData.NumberBallsBonus;
            m_NumBallLineDown = m_BallData.NumberBallLineDown;
            m_NumBallSkills = m_BallData.NumberBallsSkill;
            m_BallData.NumberBalls = 1;
            m_BallData.NumberBallsBonus = m_BallData.NumberBallsSkill = m_BallData.NumberBallLineDown = 0;
            m_BallData.IsOneBallDestroy = true;
            m_BallSpd = m_BallData.Speed;

            int[] balls = Components.MapBall.GetArrayObjID();
            foreach (int id in balls)
            {

                BallComponent ball = Components.MapBall.Get(id);
                ball.Renderer.color = m_BallColor.OneBallColor;
            }
        }

        /// <summary>
        /// Restores the saved base count and adds the saved extras to whatever built up during the
        /// skill. Example: saved bonus 5 plus 2 earned gives 7. Also clears the skill flag and
        /// restores the saved speed.
        /// </summary>
        private void ReturnNumBall()
        {
            m_BallData.NumberBalls = m_NumBall;
            m_BallData.NumberBallsBonus = m_NumBallBonus + m_BallData.NumberBallsBonus;
            m_BallData.NumberBallLineDown = m_NumBallLineDown + m_BallData.NumberBallLineDown;
            m_BallData.NumberBallsSkill = m_NumBallSkills + m_BallData.NumberBallsSkill;
            m_BallData.IsOneBallDestroy = false;
            m_BallData.Speed = m_BallSpd;


        }

        /// <summary>
        /// Restores the base count saved by SetModeData or the skill and sets every extra count to
        /// zero.
        /// </summary>
        private void ClearNumBall()
        {
            m_BallData.NumberBalls = m_NumBall;
            m_BallData.NumberBallsBonus = m_BallData.NumberBallsSkill = m_BallData.NumberBallLineDown = 0;
        }

        /// <summary>
        /// On quit, an active one-ball skill is cleared from BallData and the base count is
        /// restored.
        /// </summary>
        private void OnApplicationQuit()
        {
            if (m_BallData.IsOneBallDestroy)
            {
                m_BallData.IsOneBallDestroy = false;
                ClearNumBall();
            }
        }

        #endregion One Ball Destroy

        #region Skill Increase Ball Damage

        /// <summary>
        /// Only sets the flag and the colour here; the turn cleanup clears both.
        /// </summary>
        private void SetSkillRaiseBallDam()
        {
            int[] balls = Components.MapBall.GetArrayObjID();
            foreach (int id in balls)
            {

                BallComponent ball = Components.MapBall.Get(id);
                ball.Renderer.color = m_BallColor.RaiseDamColor;
            }
            m_BallData.IsActiveRaiseDamage = true;
        }

        #endregion Skill Increase Ball Damage

        #region Reset When Skills End

        /// <summary>
        /// Turns every pooled ball back to the normal colour.
        /// </summary>
        private void ReturnColorBall()
        {
            int[] balls = Components.MapBall.GetArrayObjID();
            foreach (int id in balls)
            {

                BallComponent ball = Components.MapBall.Get(id);
                ball.Renderer.color = m_BallColor.NormalColor;
            }
        }

        /// <summary>
        /// Same skill cleanup as at turn end, minus the break effect. Used on retry and continue,
        /// and open to other callers. The next shot starts where the last one did.
        /// </summary>
        public void ReturnBallToNormal()
        {
            if (m_BallData.IsActiveRaiseDamage)
            {
                m_BallData.IsActiveRaiseDamage = false;
                ReturnColorBall();
            }
            if (m_BallData.IsOneBallDestroy)
            {
                NextStartPos = m_CurrentStartPos;
                ReturnNumBall();
                ReturnColorBall();
                m_OneBallEffectClone.SetActive(false);
                m_OneBallEffectClone.GetComponent<TrailRenderer>().enabled = false;
            }
        }

        #endregion Reset When Skills End
        #endregion Special Skill
    }
}
