/*
 * Draws an aiming preview of small dots from the shot start point, turns a held click or a nav-bar
 * value into a clamped shot direction, and raises TEST_SHOT_BALL when the press is released.
 * OnEventRaise drives a three-value state and the m_IsPlaying flag from game events, while
 * BehaviourUpdate aims only when the state is SHOW_PREVIEW and play is on. BehaviourStart has to
 * run before either, because it creates the fake start ball and a pool of preview dots registered
 * in the Components maps, whose IDs are cached in m_ListObjID. ShowBallLinePreview walks those
 * dots along one or two lines with circle casts that can bounce once, and tutorial arrows, a
 * looping hand hint and a "+N" DOTween text effect are layered on top.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace EVROVIA
{
    public class BallLinePreviewController : MonoBehaviour, IEventListener, IEventBehaviour
    {
        [SerializeField]
        private BallData m_BallData;
        [SerializeField]
        private BallLinePreviewData m_BallLinePreviewData;
        [SerializeField]
        private BallsPrefabData m_BallsPrefabData;
        [SerializeField]
        private GamePlayData m_GamePlayData;
        [SerializeField]
        private BallColorData m_BallColor;
        [SerializeField]
        private Camera m_Camera;
        [SerializeField]
        private BoxCollider2D m_PreviewArea;
        [SerializeField]
        private Transform m_ParentObj;
        [SerializeField]
        private RectTransform m_BallCountRect;
        [Header("Add Ball Text Fx")]
        [SerializeField]
        private RectTransform m_AddBallFx;
        [SerializeField]
        private AnimationCurve m_AddBallCurve;
        [SerializeField]
        private float m_AddBallFxTime;
        /// <summary>
        /// Added to the effect's anchored y to get the height it rises to while fading.
        /// </summary>
        [SerializeField]
        private float m_AddBallYPosDes;
        private Text m_AddBallFxTxt;
        [SerializeField]
        private NavigatorController m_NavBarController;
        /// <summary>
        /// NO_PREVIEW after a shot or at game end, SHOW_PREVIEW while aiming, PAUSE_PREVIEW while
        /// skill, help or GDPR UI is open; only SHOW_PREVIEW lets BehaviourUpdate aim.
        /// </summary>
        private State m_State = State.NO_PREVIEW;
        private enum State {
            NO_PREVIEW,
            SHOW_PREVIEW,
            PAUSE_PREVIEW
        }

        [SerializeField]
        private Transform m_TutorialArrow;
        [SerializeField]
        private Transform m_TutorialArrowTarget;
        [Header("Tutorial Hand")]
        [SerializeField]
        private RectTransform m_TutorialHand;
        [SerializeField]
        private TutorialHandConfig m_TutorialHandConfig;

        /// <summary>
        /// Preview dot IDs from MapPreviewBall, with lines packed one after another; the loops that
        /// activate or place dots start at index 1, so entry 0 keeps the inactive state it was
        /// created with.
        /// </summary>
        private int[] m_ListObjID;
        /// <summary>
        /// Shared start position for the dot lines, the fake ball, the ball count label and the
        /// shot event; ResetStartPos fixes its y and turn events mostly change only x.
        /// </summary>
        private Vector3 m_StartPoint = Vector3.zero;
        /// <summary>
        /// Last clamped aim, always unit length with z 0 because it is rebuilt from cos and sin; it
        /// is the direction sent with the shot.
        /// </summary>
        private Vector3 m_StartDirect = Vector3.right;
        /// <summary>
        /// Remembers the dots' current active state so SetActiveAllBalls only loops when it
        /// changes.
        /// </summary>
        private bool m_IsShowAllBalls;
        /// <summary>
        /// True only when the last held frame drew a valid aim; a release while it is true fires
        /// the shot.
        /// </summary>
        private bool m_IsHaveDirection;
        /// <summary>
        /// Fixed buffer for CircleCastNonAlloc, so at most four hits are examined per cast.
        /// </summary>
        private RaycastHit2D[] m_Hits = new RaycastHit2D[4];
        private GameObject m_FakeStartBall;

        private EventController m_EventController;

        private bool m_IsPlaying;

        //Multi line
        private int m_LinesCount = 1;
        /// <summary>
        /// One direction per line, rebuilt by CalculateMultiLinesDirect and overwritten in place
        /// with bounced directions while dots are placed.
        /// </summary>
        private List<Vector3> m_ListDirects = new List<Vector3>();

        //nav bar
        private bool m_IsDragNavBar;

        /// <summary>
        /// Read as the cosine of the aim angle: 1 aims right (0°), 0 straight up (90°), -1 left
        /// (180°).
        /// </summary>
        private float m_NavBarValue;
        /// <summary>
        /// Mirror of m_MinAngle around 90°; AngleMin 10 gives an allowed range of 10° to 170°.
        /// </summary>
        private float m_MaxAngle;
        private float m_MinAngle;
        /// <summary>
        /// Kept across frames, so a held press that aims by neither path reuses the previous angle.
        /// </summary>
        private float angle;

        /// <summary>
        /// World x beyond which the ball count label is placed to the left of the ball instead of
        /// the right.
        /// </summary>
        private float m_lineXBallCount;

        /// <summary>
        /// Set once a line has bounced; it stops further casts in MoveBallCircleCastLoop and cuts
        /// the line short in ShowBallLinePreview.
        /// </summary>
        private bool m_IsHaveReflect;

        /// <summary>
        /// Ball bonus count at the previous turn start; the difference at the next turn is shown as
        /// "+N".
        /// </summary>
        private int m_BallAddPreTurn;

        //Raise
        private int m_InScreenDirectCount;
        private int m_NavBarDirectCount;
        private bool m_IsScreenDirect;
        private PopupShopObjRaise m_ObjRaise;

        /// <summary>
        /// TEST_END_TURN, TEST_NEXT_TURN, RESET_STARTPOS_UNDO and UPDATE_NEXT_POS cast param[0] to
        /// Vector3, and OPEN_POPUP_SHOP casts it to PopupShopObjRaise.
        /// </summary>
        public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
        {
            switch (gameEvent)
            {
                case GameEvent.TEST_START_NEW:
                    m_NavBarDirectCount = m_InScreenDirectCount = 0;
                    ResetStartPos();
                    m_BallAddPreTurn = m_BallData.NumberBallsBonus;
                    m_IsPlaying = true;
                    // A popup open when the game starts keeps PAUSE_PREVIEW, so aiming stays
                    // blocked until a closing event returns the state to preview.
                    if (m_State != State.PAUSE_PREVIEW)
                    {
                        m_State = State.SHOW_PREVIEW;
                    }

                    m_IsHaveDirection = false;
                    m_LinesCount = 1;

                    m_FakeStartBall.SetActive(true);
                    m_FakeStartBall.transform.position = m_StartPoint;
                    m_FakeStartBall.GetComponent<SpriteRenderer>().sprite = m_BallsPrefabData.currentSprite;
                    m_FakeStartBall.GetComponent<SpriteRenderer>().color = m_BallColor.NormalColor;

                    // Keeps the ball count label beside the fake ball at the new start point.
                    SetRectTransformPosition(m_BallCountRect, CalculateBallCountPos(m_StartPoint), m_Camera);

                    CheckShowTutorialHand();
                    break;

                case GameEvent.TEST_END_TURN:
                    if (!m_IsPlaying)
                        return;

                    // Only x is taken from where the balls came back; y stays on the start row set
                    // by ResetStartPos.
                    m_StartPoint.x = ((Vector3) param[0]).x;
                    SetRectTransformPosition(m_BallCountRect, CalculateBallCountPos(m_StartPoint), m_Camera);

                    m_LinesCount = 1;
                    break;
                case GameEvent.TEST_NEXT_TURN:
                    if (!m_IsPlaying)
                        return;

                    m_BallData.IsLockShoot = false;

                    m_State = State.SHOW_PREVIEW;
                    m_IsHaveDirection = false;
                    m_LinesCount = 1;

                    m_FakeStartBall.SetActive(true);

                    m_StartPoint.x = ((Vector3) param[0]).x;
                    // While the tutorial runs, the start point goes back to the ResetStartPos
                    // position instead of where the balls landed.
                    if (!Systems.Tutorial.IsDoneTutorial())
                    {
                        ResetStartPos();
                    }
                    m_FakeStartBall.transform.position = m_StartPoint;

                    SetRectTransformPosition(m_BallCountRect, CalculateBallCountPos(m_StartPoint), m_Camera);

                    // With a bonus of 12 at the last turn and 15 now this shows "+ 3"; a
                    // difference of zero or less shows nothing, because ShowAddBallTxtFx returns
                    // early, and the baseline is then moved up to the current count.
                    ShowAddBallTxtFx(m_BallCountRect, m_BallData.NumberBallsBonus - m_BallAddPreTurn);
                    m_BallAddPreTurn = m_BallData.NumberBallsBonus;

                    m_NavBarController.ResetValue();

                    m_FakeStartBall.GetComponent<SpriteRenderer>().color = m_BallColor.NormalColor;
                    break;

                case GameEvent.SKILL_UNDO_SHOT:
                    m_State = State.SHOW_PREVIEW;
                    m_IsHaveDirection = false;
                    m_FakeStartBall.SetActive(true);
                    m_NavBarController.ResetValue();
                    break;

                case GameEvent.RESET_STARTPOS_UNDO:
                    m_StartPoint = (Vector3) param[0];
                    m_FakeStartBall.transform.position = m_StartPoint;
                    SetRectTransformPosition(m_BallCountRect, CalculateBallCountPos(m_StartPoint), m_Camera);
                    break;

                case GameEvent.TEST_GAME_OVER:
                case GameEvent.TEST_WIN:
                case GameEvent.SHOW_CONTINUE:
                    m_IsPlaying = false;
                    m_State = State.NO_PREVIEW;

                    //Log Raise
                    m_EventController.RaiseEvent(GameEvent.LOG_PREVIEW_COUNT, this, m_InScreenDirectCount, m_NavBarDirectCount);
                    // The counts are logged first and then cleared, so each game logs only its own
                    // shots.
                    m_NavBarDirectCount = m_InScreenDirectCount = 0;
                    m_LinesCount = 1;
                    break;

                case GameEvent.OPEN_POPUP_SHOP:
                    m_IsPlaying = false;
                    // CLOSE_POPUP_SHOP resumes play only when the shop was opened from Playing.
                    m_ObjRaise = (PopupShopObjRaise)param[0];
                    break;
                case GameEvent.CLOSE_POPUP_SHOP:
                    if (m_ObjRaise == PopupShopObjRaise.Playing)
                    {
                        m_IsPlaying = true;
                        m_State = State.SHOW_PREVIEW;
                    }
                    break;
                case GameEvent.CLICK_MENU:
                    m_FakeStartBall.SetActive(false);
                    m_State = State.NO_PREVIEW;

                    m_IsPlaying = false;
                    m_IsHaveDirection = false;

                    //Log Raise
                    m_EventController.RaiseEvent(GameEvent.LOG_PREVIEW_COUNT, this, m_InScreenDirectCount, m_NavBarDirectCount);
                    m_NavBarDirectCount = m_InScreenDirectCount = 0;
                    break;
                case GameEvent.CLICK_PAUSE:
                    m_IsPlaying = false;
                    // Clearing the direction means a release after the pause cannot fire a shot
                    // from an aim made before it.
                    m_IsHaveDirection = false;
                    break;
                case GameEvent.CLICK_CLOSE_PAUSE:
                    m_IsPlaying = true;
                    m_IsHaveDirection = false;
                    m_NavBarController.ResetValue();
                    break;
                case GameEvent.CONTINUE_AFTER_LOSE:
                    m_FakeStartBall.SetActive(true);

                    m_IsPlaying = true;
                    m_IsHaveDirection = false;
                    m_NavBarController.ResetValue();
                    m_State = State.SHOW_PREVIEW;
                    m_FakeStartBall.GetComponent<SpriteRenderer>().color = m_BallColor.NormalColor;
                    m_LinesCount = 1;

                    m_BallData.IsLockShoot = false;
                    SetRectTransformPosition(m_BallCountRect, CalculateBallCountPos(m_StartPoint), m_Camera);
                    break;
                //Skills
                case GameEvent.SKILL_MULTI_SHOT:
                    // Grows the dot pool so each of the two lines has NumberBalls dots.
                    m_LinesCount = 2;
                    UpdateListPreviewBalls();
                    break;
                case GameEvent.SKILL_RAISE_BALL_DAMAGE:
                    m_FakeStartBall.GetComponent<SpriteRenderer>().color = m_BallColor.RaiseDamColor;
                    break;
                case GameEvent.SKILL_1_BALL_DESTROY:
                    m_FakeStartBall.GetComponent<SpriteRenderer>().color = m_BallColor.OneBallColor;
                    break;


                case GameEvent.CLICK_SKILL_MULTI:
                case GameEvent.CLICK_SKILL_ONE_BALL:
                case GameEvent.CLICK_SKILL_ONE_COL:
                case GameEvent.CLICK_SKILL_RAISE_DAM:
                case GameEvent.SHOW_UNLOCK_SKILL:
                case GameEvent.CLICK_HTP:
                case GameEvent.CLICK_SKILL_LIGHTNING:
                case GameEvent.CLICK_SKILL_UNDO:
                case GameEvent.SHOW_GDPR:
                    // Opening any of these panels stops aiming until UNLOCK_SHOT, CLICK_CLOSE_HTP
                    // or CLOSE_GDPR.
                    m_State = State.PAUSE_PREVIEW;
                    break;

                case GameEvent.UNLOCK_SHOT:
                case GameEvent.CLICK_CLOSE_HTP:
                case GameEvent.CLOSE_GDPR:
                    // Only a paused preview is resumed, so these events cannot reopen aiming after
                    // a shot has set NO_PREVIEW.
                    if (m_State == State.PAUSE_PREVIEW)
                    {
                        ReturnStateToPreview();
                    }
                    break;
                case GameEvent.UPDATE_NEXT_POS:
                    m_FakeStartBall.SetActive(true);
                    // Unlike the turn events, this takes the full position and does not move the
                    // ball count label.
                    m_StartPoint = (Vector3)param[0];
                    m_FakeStartBall.transform.position = m_StartPoint;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Order matters: the start point must be set before the fake ball and dots are placed on
        /// it, and the fake ball is announced through SET_FAKE_BALL and to Systems.Render before
        /// any turn event shows it.
        /// </summary>
        public void BehaviourStart(EventController eventController)
        {
            m_EventController = eventController;

            m_NavBarController.Init(this);
            m_NavBarController.ResetValue();

            ResetStartPos();

            var ballPrefab = m_BallLinePreviewData.Prefab;
            PrefabHelper.SetUpPrefab(ballPrefab);

            m_FakeStartBall = PrefabHelper.Clone(m_BallData.Prefab);
            m_FakeStartBall.name = "Fake Start Ball";
            m_FakeStartBall.SetActive(false);

            //Renders
            m_EventController.RaiseEvent(GameEvent.SET_FAKE_BALL, this, m_FakeStartBall);
            Systems.Render.SetFakeBall(m_FakeStartBall.GetComponent<SpriteRenderer>());

            int numballs = m_BallLinePreviewData.NumberBalls;
            // The first direction given to each pooled dot.
            Vector3 vOne = Vector3.one;

            for (int i = 0; i < numballs; ++i)
            {
                GameObject go = PrefabHelper.Clone(ballPrefab);
                int id = go.GetInstanceID();
                go.transform.SetParent(m_ParentObj);
                go.transform.position = m_StartPoint;
                SpriteRenderer render = go.GetComponent<SpriteRenderer>();
                // Each dot is registered under its instance ID in three maps and starts inactive
                // until SetActiveAllBalls turns the pool on.
                Components.MapIsActive.Add(id, new IsActiveComponent(go, false));
                Components.MapTransform.Add(id, new TransformComponent(go.transform));
                Components.MapPreviewBall.Add(id, new PreviewBallComponent(vOne, render));
            }

            // IDs are read back once all dots are registered; UpdateListPreviewBalls refreshes
            // this array when the pool grows.
            m_ListObjID = Components.MapPreviewBall.GetArrayObjID();
            m_IsShowAllBalls = false;
            m_IsDragNavBar = false;
            m_IsHaveDirection = false;

            m_MinAngle = m_BallLinePreviewData.AngleMin;
            m_MaxAngle = 180f - m_MinAngle;
            // orthographicSize * aspect is half the visible width in world units; with size 5 and
            // aspect 0.5625 that is 2.8125, giving a threshold of about 2.11.
            m_lineXBallCount = m_Camera.orthographicSize * m_Camera.aspect * 0.75f;

            m_AddBallFxTxt = m_AddBallFx.GetComponent<Text>();

            m_TutorialHand.gameObject.SetActive(false);
        }

        public void BehaviourFixedUpdate(float deltaTime)
        {
        }

        /// <summary>
        /// Called each frame; after the gates it handles a held press, a release with an armed aim,
        /// or idle, and then shows or hides the dots and tutorial arrows.
        /// </summary>
        public void BehaviourUpdate()
        {
            if (m_State != State.SHOW_PREVIEW || !m_IsPlaying)
            {
                return;
            }
            if (m_BallData.IsLockShoot)
            {
                return;
            }

            if (Systems.Tutorial.IsTutSkill())
            {
                return;
            }

            // Whether this frame should draw the dot preview.
            bool isClickScreen = false;
            Vector3 direct = Vector3.right;
            // GetMouseButton is true on every frame of a hold, so the aim follows the pointer and
            // the shot fires on the first frame after release.
            if (IsClickDown())
            {
                Vector3 clickPos = GetClickPos();
                clickPos.z = 0;
                isClickScreen = true;

                // Only presses inside the preview area and above the start ball aim directly; such
                // a press is ignored while the nav bar is being dragged.
                if (m_PreviewArea.bounds.Contains(clickPos) && clickPos.y > m_StartPoint.y)
                {
                    if (m_IsDragNavBar)
                    {
                        isClickScreen = false;
                    }
                    else
                    {
                        //user direct
                        direct = clickPos - m_StartPoint;
                        // Vector3.Angle is unsigned from 0 to 180, which is enough here because
                        // the click is above the start point, so the angle runs counterclockwise
                        // from the right.
                        angle = Vector3.Angle(direct, Vector3.right);
                        m_IsScreenDirect = true;
                    }
                }
                else
                {
                    //cal angle from navBarValue
                    if (m_IsDragNavBar)
                    {
                        angle = Mathf.Rad2Deg*Mathf.Acos(m_NavBarValue);
                        m_IsScreenDirect = false;
                    }
                    else
                    {
                        // Neither path applies: no preview is drawn and the aim is not armed,
                        // though m_StartDirect is still rebuilt below from the old angle.
                        isClickScreen = false;
                    }
                }

                //clamp angle 
                float maxAngle = m_LinesCount > 1 ? m_MaxAngle - m_BallLinePreviewData.AngleMultiShot/2f : m_MaxAngle;
                float minAngle = m_LinesCount > 1 ? m_MinAngle + m_BallLinePreviewData.AngleMultiShot/2f : m_MinAngle;
                angle = Mathf.Min(angle, maxAngle);
                angle = Mathf.Max(angle, minAngle);

                float rad = Mathf.Deg2Rad*angle;
                float x = Mathf.Cos(rad);
                float y = Mathf.Sin(rad);
                direct = new Vector3(x, y);

                m_StartDirect = direct;
                // Only a frame that drew a preview arms the shot for release.
                m_IsHaveDirection = isClickScreen;
            }
            else if (m_IsHaveDirection)
            {
                bool isSameLine = false;
                // After the tutorial any armed aim shoots; during it, the aim has to be within
                // 2.5° of the tutorial target.
                if (Systems.Tutorial.IsDoneTutorial())
                {
                    isSameLine = true;
                }
                else
                {
                    Vector3 targetDirect = Systems.Tutorial.GetTargetDirect();
                    float angleDeltaToTarget = Vector3.Angle(m_StartDirect, targetDirect);
                    if (Mathf.Abs(angleDeltaToTarget) < 2.5f)
                    {
                        isSameLine = true;
                    }
                }

                if (isSameLine)
                {
                    if (Systems.Tutorial.IsRunTutorial())
                    {
                        Systems.Tutorial.controller.HideTutorialHand();
                        Systems.Tutorial.controller.ShowCloneBallsBack();
                    }

                    // NO_PREVIEW blocks aiming until a next-turn, undo or continue event sets
                    // SHOW_PREVIEW again.
                    m_State = State.NO_PREVIEW;

                    m_FakeStartBall.SetActive(false);
                    // Builds one direction per line so the shot event carries the same spread the
                    // preview showed.
                    CalculateMultiLinesDirect(m_StartDirect);
                    m_EventController.RaiseEvent(GameEvent.TEST_SHOT_BALL, this, m_StartPoint, m_StartDirect, m_ListDirects);

                    //Log Raise
                    if (m_IsScreenDirect)
                        m_InScreenDirectCount++;
                    else
                        m_NavBarDirectCount++;
                }
                else
                {
                    // An off-target release during the tutorial fires nothing and only resets the
                    // nav bar.
                    m_NavBarController.ResetValue();
                }
            }
            else
            {
                m_NavBarController.ResetValue();
            }

            if (isClickScreen)
            {
                SetActiveAllBalls(true);
                ShowBallLinePreview(direct);

                if (Systems.Tutorial.IsRunTutorial())
                {
                    Vector3 targetDirect = Systems.Tutorial.GetTargetDirect();
                    // The player arrow shows the current aim and reports whether it matches the
                    // target within 2.5°; the target arrow always points along the target.
                    bool isSameDirect = ShowArrow(direct, targetDirect, direct, m_TutorialArrow);
                    ShowArrow(direct, targetDirect, targetDirect, m_TutorialArrowTarget);

                    Systems.Tutorial.controller.ShowTextHand(isSameDirect);
                    Systems.Tutorial.controller.TempHideDark();
                }

                // The first drawn preview dismisses the hand hint for good.
                if (!Systems.Tutorial.IsDoneTutorialHand())
                {
                    m_TutorialHand.gameObject.SetActive(false);
                    Systems.Tutorial.SetDoneTutorialHand();
                }
            }
            else
            {
                SetActiveAllBalls(false);

                HideArrow();
                // The state is only NO_PREVIEW here when the shot fired earlier this frame, and
                // then the target arrow is hidden.
                if (m_State == State.SHOW_PREVIEW)
                {
                    if (Systems.Tutorial.IsRunTutorial())
                    {
                        Vector3 targetDirect = Systems.Tutorial.GetTargetDirect();
                        ShowArrow(direct, targetDirect, targetDirect, m_TutorialArrowTarget);

                        Systems.Tutorial.controller.ShowTextHand(false);
                        Systems.Tutorial.controller.TempShowDark();
                    }
                    else
                    {
                        HideArrowTarget();
                    }
                }
                else
                {
                    HideArrowTarget();
                }
            }
        }
        
        #region GETTERS & SETTERS

        /// <summary>
        /// Replaces both data assets; the pool size, angle limits and prefab set up in
        /// BehaviourStart from the earlier assets are not recalculated here.
        /// </summary>
        public void SetModeData(BallData balLData, BallLinePreviewData ballLineData)
        {
            m_BallData = balLData;
            m_BallLinePreviewData = ballLineData;
        }

        public Vector3 GetFakeBallPos()
        {
            return m_FakeStartBall.transform.position;
        }

        #endregion

        #region PRIVATE FUNC

        //Set StartPos
        private void ResetStartPos()
        {
            // Puts the start point at the bottom edge of the preview box plus 1.1 ball radii; a
            // box centred at y 0 with height 10 and radius 0.2 gives y = -5 + 0.22 = -4.78.
            m_StartPoint = m_PreviewArea.transform.position + (Vector3) m_PreviewArea.offset;
            m_StartPoint.y -= m_PreviewArea.size.y*0.5f;
            m_StartPoint.y += m_BallData.Radius*1.1f;
            m_StartPoint.z = 0;
            // The start row is also written to GamePlayData and to Systems.Tutorial.startShootPos.
            m_GamePlayData.StartPosY = m_StartPoint.y;

            if (m_BallLinePreviewData.IsRandomStartPos)
            {
                // Keeps a random x at least 1.5 radii inside the half width; width 6 and radius
                // 0.2 give x in -2.7 to 2.7.
                float halfWidth = m_PreviewArea.size.x*0.5f - m_BallData.Radius*1.5f;
                m_StartPoint.x = Random.Range(-halfWidth, halfWidth);
            }

            Systems.Tutorial.startShootPos = m_StartPoint;
        }

        /// <summary>
        /// Grows the pool to NumberBalls * m_LinesCount and never shrinks it; with 20 dots and two
        /// lines, 20 are added the first time and none after that.
        /// </summary>
        private void UpdateListPreviewBalls()
        {
            var ballPrefab = m_BallLinePreviewData.Prefab;
            int max = m_BallLinePreviewData.NumberBalls*m_LinesCount;

            Vector3 vUp = Vector3.up;

            for (int i = m_ListObjID.Length; i < max; ++i)
            {
                GameObject go = PrefabHelper.Clone(ballPrefab);
                int id = go.GetInstanceID();
                go.transform.SetParent(m_ParentObj);
                go.transform.position = m_StartPoint;
                SpriteRenderer render = go.GetComponent<SpriteRenderer>();
                Components.MapIsActive.Add(id, new IsActiveComponent(go, false));
                Components.MapTransform.Add(id, new TransformComponent(go.transform));
                Components.MapPreviewBall.Add(id, new PreviewBallComponent(vUp, render));
            }

            m_ListObjID = Components.MapPreviewBall.GetArrayObjID();
        }

        //Multi line direct
        private void CalculateMultiLinesDirect(Vector3 direct)
        {
            float coneAngle = m_BallLinePreviewData.AngleMultiShot;

            m_ListDirects.Clear();

            if (m_LinesCount == 1)
            {
                m_ListDirects.Add(direct.normalized);
            }
            else if (m_LinesCount == 2)
            {
                var qua1 = Quaternion.Euler(0, 0, coneAngle/2f);
                var qua2 = Quaternion.Euler(0, 0, -coneAngle/2f);
                m_ListDirects.Add((qua1*direct).normalized);
                m_ListDirects.Add((qua2*direct).normalized);
            }
        }

        //Balls Preview
        private void ShowBallLinePreview(Vector3 direct)
        {
            //Set Active and de-active for each balls
            CalculateMultiLinesDirect(direct);
            //cast all balls
            var collideLayer = m_BallLinePreviewData.IsCollideAll ? m_BallLinePreviewData.CollideLayerAll : m_BallLinePreviewData.CollideLayerWall;
            // Multi-shot and one-ball-destroy previews use the CollideNothing layer, so their dots
            // do not bounce.
            if (m_LinesCount > 1 || m_BallData.IsOneBallDestroy)
            {
                collideLayer = m_BallLinePreviewData.CollideNothing;
            }
            float ballRadius = m_BallData.Radius;
            int numberBalls = m_ListObjID.Length;
            float deltaPos2Balls = m_BallLinePreviewData.Distance2Balls;
            Vector3 pos = m_StartPoint;
            int delNumBalls = m_BallLinePreviewData.BallsAfterReflect;
            int curNumBallPreviews = m_BallLinePreviewData.NumberBalls;

            m_IsHaveReflect = false;

            int curBallIndex = 0;

            for (int i = 1; i < numberBalls; ++i)
            {
                int objID = m_ListObjID[i];
                if (i < curNumBallPreviews)
                {
                    Components.MapIsActive.Get(objID).Value = true;
                }
                else
                {
                    // Past the current budget the code moves to the next line; once every line is
                    // used, the remaining dots are turned off and curBallIndex stays on the last
                    // line so each later dot is also turned off.
                    curBallIndex++;
                    if (curBallIndex >= m_LinesCount)
                    {
                        Components.MapIsActive.Get(objID).Value = false;
                        curBallIndex = m_LinesCount - 1;
                        continue;
                    }
                    else
                    {
                        curNumBallPreviews += m_BallLinePreviewData.NumberBalls;
                        // A new line that would not fit in the pool ends placement, leaving later
                        // dots as they were.
                        if (curNumBallPreviews > m_ListObjID.Length)
                        {
                            break;
                        }
                        else
                        {
                            m_IsHaveReflect = false;
                            pos = m_StartPoint;
                        }
                    }
                }

                var prevBComp = Components.MapPreviewBall.Get(objID);
                prevBComp.Direct = m_ListDirects[curBallIndex];
                // The returned direction is stored back so the next dot continues along the
                // bounced path.
                m_ListDirects[curBallIndex] = MoveBallCircleCastLoop(objID, pos, deltaPos2Balls, ballRadius, collideLayer);
                var tf = Components.MapTransform.Get(objID).Value;
                pos = tf.position;
                tf.up = m_ListDirects[curBallIndex];

                // After a bounce the line keeps only BallsAfterReflect more dots: a bounce at
                // index 5 with 3 allowed sets the budget to 8, so the next line or the shutoff
                // starts at index 8. The budget is only ever lowered.
                if (m_IsHaveReflect && curNumBallPreviews > i + delNumBalls)
                {
                    curNumBallPreviews = i + delNumBalls;
                }
            }
        }

        //Set balls active
        private void SetActiveAllBalls(bool isActive)
        {
            // Works only on a change of state, and also swaps every dot, including index 0, to the
            // current ball sprite.
            if (isActive != m_IsShowAllBalls)
            {
                int length = m_ListObjID.Length;
                for (int i = 1; i < length; ++i)
                {
                    int objID = m_ListObjID[i];
                    Components.MapIsActive.Get(objID).Value = isActive;
                }
                m_IsShowAllBalls = isActive;

                for (int i = 0; i < length; ++i)
                {
                    int objID = m_ListObjID[i];
                    var prevBComp = Components.MapPreviewBall.Get(objID);
                    if (prevBComp.Renderer.sprite != m_BallsPrefabData.currentSprite)
                    {
                        prevBComp.Renderer.sprite = m_BallsPrefabData.currentSprite;
                    }
                }
            }
        }

        //Calculate delta direct resize
        private bool IsAbsNearEqual(float f1, float f2, float delta)
        {
            f1 = Mathf.Abs(f1);
            f2 = Mathf.Abs(f2);

            return f1 > f2 - delta && f1 < f2 + delta;
        }

        //Circle cast
        private Vector3 MoveBallCircleCastLoop(int ballObjID, Vector3 curPos, float deltaMove, float radius, int layer)
        {
            var ballTF = Components.MapTransform.Get(ballObjID).Value;
            Vector3 direct = Components.MapPreviewBall.Get(ballObjID).Direct; //ball

            int hitCount = 0;
            int loop = 0;
            Vector3 posChanged = curPos;

            do
            {
                loop++;
                if (loop > 5)
                {
                    break;
                }

                if (!m_IsHaveReflect)
                {
                    // Once an earlier dot has set m_IsHaveReflect no cast is made, and hitCount
                    // starting at 0 makes the dot move straight.
                    hitCount = Physics2D.CircleCastNonAlloc(curPos, radius, direct, m_Hits, deltaMove, layer);
                }

                if (hitCount > 0)
                {
                    var hit = m_Hits[0];
                    Vector2 sumNormal = hit.normal;
                    Vector2 sumCenItem = hit.centroid;
                    float minDistance = hit.distance;
                    int reflectCount = 0;

                    for (int i = 0; i < hitCount; ++i)
                    {
                        // Only hits whose normal is at least 90° from the motion count; surfaces
                        // the circle is moving away from are ignored.
                        if (Vector3.Angle(m_Hits[i].normal, direct) >= 90)
                        {
                            //position hack
                            int hitID = m_Hits[i].collider.gameObject.GetInstanceID();
                            Vector2 curNormal = m_Hits[i].normal;

                            // For colliders listed in MapHitPoint, nearly diagonal normals are
                            // snapped to exact diagonals: (0.8, 0.5) becomes (0.5, 0.5), then
                            // about (0.707, 0.707).
                            if (Components.MapHitPoint.IsContain(hitID))
                            {
                                if (IsAbsNearEqual(curNormal.x, curNormal.y, 0.6f))
                                {
                                    curNormal.x = Mathf.Sign(curNormal.x)*Mathf.Abs(curNormal.y);
                                    curNormal = curNormal.normalized;
                                }
                            }
                            //end hack code

                            if (reflectCount == 0)
                            {
                                minDistance = m_Hits[i].distance;
                                sumNormal = curNormal;
                                sumCenItem = m_Hits[i].centroid;
                                reflectCount++;
                            }
                            else if (minDistance == m_Hits[i].distance)
                            {
                                sumNormal += curNormal;
                                sumCenItem += m_Hits[i].centroid;
                                reflectCount++;
                            }
                        }
                    }

                    // No hit faces the motion, so the dot takes its full step.
                    if (reflectCount == 0)
                    {
                        posChanged = curPos + direct*deltaMove;
                        break;
                    }

                    sumCenItem /= reflectCount;

                    direct = Vector3.Reflect(direct, sumNormal).normalized;
                    m_IsHaveReflect = true;

                    // The remaining step is reduced by the first buffered hit's distance.
                    deltaMove -= hit.distance;
                    curPos = sumCenItem;
                }
                else
                {
                    posChanged = curPos + direct*deltaMove;
                    break;
                }
            } while (hitCount > 0);


            // If the five passes run out first, posChanged is still the original curPos and the
            // dot stays there.
            ballTF.position = posChanged;

            return direct;
        }

        //Click
        private bool IsClickDown()
        {
            return Input.GetMouseButton(0);
        }

        private Vector3 GetClickPos()
        {
            if (Input.touchCount > 0)
            {
                return m_Camera.ScreenToWorldPoint(Input.GetTouch(0).position);
            }
            else
            {
                return m_Camera.ScreenToWorldPoint(Input.mousePosition);
            }
        }

        //nav bar
        public void SetNavBarValue(float value)
        {
            m_NavBarValue = value;
        }

        public void SetDragNavBar(bool value)
        {
            m_IsDragNavBar = value;
        }


        //Rect tf position
        void SetRectTransformPosition(RectTransform rectT, Vector3 worldPos, Camera camera)
        {
            var screenPos = (Vector2) Camera.main.WorldToScreenPoint(worldPos);
            Vector2 localPosReal;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectT.parent as RectTransform, screenPos,
                camera, out localPosReal);
            rectT.anchoredPosition = localPosReal;
            rectT.localScale = new Vector3(1, 1, 1);
        }

        //Ball Count Pos
        Vector3 CalculateBallCountPos(Vector3 startPoint)
        {
            if (startPoint.x > m_lineXBallCount)
            {
                return startPoint + new Vector3(-0.25f, 0.12f);
            }

            return startPoint + new Vector3(0.25f, 0.12f);
        }

        void ShowAddBallTxtFx(RectTransform ballCountRect, int ballAdded)
        {
            if (ballAdded < 1)
            {
                return;
            }

            m_AddBallFx.gameObject.SetActive(true);
            m_AddBallFx.anchoredPosition = ballCountRect.anchoredPosition;
            Color txtColor = m_AddBallFxTxt.color;
            txtColor.a = 0.8f;
            m_AddBallFxTxt.color = txtColor;
            m_AddBallFxTxt.text = "+ " + ballAdded;
            m_AddBallFx.localScale = new Vector3(0, 1, 1);

            Sequence sq = DOTween.Sequence();
	        float posYAdd = m_AddBallFx.anchoredPosition.y + m_AddBallYPosDes;

	        sq.Append(m_AddBallFx.DOScale(Vector3.one, m_AddBallFxTime).SetEase(m_AddBallCurve));
	        sq.Join(m_AddBallFxTxt.DOFade(0f, m_AddBallFxTime));
	        sq.Join(m_AddBallFx.DOAnchorPosY(posYAdd, m_AddBallFxTime));
	        sq.Play();
        }

        private void CheckShowTutorialHand()
        {
            if (Systems.Tutorial.IsDoneTutorialHand())
            {
                return;
            }

            if (m_TutorialHand.gameObject.activeSelf)
            {
                return;
            }

            m_TutorialHand.gameObject.SetActive(true);
            var cfgHand = m_TutorialHandConfig;
            Sequence sq = DOTween.Sequence();

            Vector3 bigSize = cfgHand.scaleBig;
            // The big size is relative to the current scale: scaleBig 1.2 on a hand scaled 0.5
            // gives 0.6.
            bigSize.x *= m_TutorialHand.localScale.x;
            bigSize.y *= m_TutorialHand.localScale.y;
            bigSize.z = 1;

            var tweenResize = m_TutorialHand.DOScale(bigSize, cfgHand.scaleToBigTime).SetEase(cfgHand.scaleAnimCurve);
            float distanceMove = CameraHelper.MainCamHalfWidth*0.5f;
            TransformHelper.SetX(m_TutorialHand, -distanceMove);
            var tweenMove = m_TutorialHand.DOMoveX(distanceMove, cfgHand.moveTime).SetEase(cfgHand.moveAnimCurve);
            sq.Append(tweenResize);
            sq.Append(tweenMove);
            sq.SetLoops(int.MaxValue, LoopType.Restart);
            sq.Play();
        }

        bool ShowArrow(Vector3 direct, Vector3 targetDirect, Vector3 arrowDirect, Transform arrow)
        {
            if (m_TutorialArrow == null || m_TutorialArrowTarget == null)
            {
                return false;
            }

            arrow.gameObject.SetActive(true);
            direct.z = 0;
            targetDirect.z = 0;
            direct = direct.normalized;
            targetDirect = targetDirect.normalized;

            float angleDelta = Vector3.Angle(direct, targetDirect);
            bool isSameDirect;
            if (Mathf.Abs(angleDelta) < 2.5f)
            {
                arrow.GetChild(0).gameObject.SetActive(false);
                arrow.GetChild(1).gameObject.SetActive(true);

                isSameDirect = true;
            }
            else
            {
                arrow.GetChild(0).gameObject.SetActive(true);
                arrow.GetChild(1).gameObject.SetActive(false);

                isSameDirect = false;
            }

            // The arrow's up axis follows arrowDirect, and the arrow sits on the fake ball.
            arrow.up = arrowDirect;
            arrow.position = m_FakeStartBall.transform.position;

            return isSameDirect;
        }

        void HideArrow()
        {
            if (m_TutorialArrow == null)
            {
                return;
            }

            m_TutorialArrow.gameObject.SetActive(false);
        }

        void HideArrowTarget()
        {
            if (m_TutorialArrowTarget == null)
            {
                return;
            }

            m_TutorialArrowTarget.gameObject.SetActive(false);
        }

        void ReturnStateToPreview()
        {
            m_State = State.SHOW_PREVIEW;
        }

        #endregion
    }
}
