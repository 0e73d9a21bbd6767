// The example's scene: what Unity would load from the game's scene and asset files, laid out in code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using EVROVIA;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds the play scene the way Unity's loader would: every object is made inactive, its
    /// serialized fields are set, then the roots are activated in scene order (ServicesManager
    /// first). The game's controllers hang off one EventController.
    /// </summary>
    public class Scene
    {
        /// <summary>
        /// Lay names these layers, and LayAssets builds collision masks from them as 1 &lt;&lt;
        /// layer: walls 256, obstacles 512, stop 1024.
        /// </summary>
        public const int WallLayer = 8;
        public const int ObstacleLayer = 9;
        public const int StopLayer = 10;

        // Grid: 10 rows x 9 columns, cells of 0.8 units (9 + 8 * 0.1 + 2 * 0.5 = 10.8 cells wide).
        const int Rows = 10;
        const int Columns = 9;
        const float Space = 0.1f;
        const float Border = 0.5f;
        const float Cell = 0.8f;
        /// <summary>
        /// The play area and everything around it are centred half a unit above the world origin.
        /// </summary>
        static readonly Vector2 PlayCenter = new Vector2(0f, 0.5f);

        /// <summary>
        /// Each of these is assigned while Lay runs. Host commands and Describe reach the built
        /// scene through them.
        /// </summary>
        public EventController Events;
        public Camera Camera;
        public ServicesManager Services;
        public DataController Data;
        public AnalyticController Analytic;
        public TutorialController Tutorial;
        public ClassicController Classic;
        public BallController Balls;
        public ObstacleController Obstacles;
        public BallLinePreviewController Preview;
        public NavigatorController Navigator;
        public BallScreenController BallScreen;
        public CheatCodeController Cheat;
        public LeaderBoardController LeaderBoard;

        public BallData BallData;
        public BallLinePreviewData PreviewData;
        public BallsPrefabData BallsPrefab;
        public GamePlayData GamePlayData;
        public UserData UserData;
        public GameProgressData GameProgressData;
        public ListLevelsData ListLevelsData;
        public BallInfos BallInfos;
        public LeaderBoardData LeaderBoardData;
        public MoveDownEffectConfig MoveDownEffect;

        public BoxCollider2D PlayArea;
        public BoxCollider2D PreviewArea;
        public Text BallCountText;
        public BallUI[] BallRows;
        public GameObject SettingsPanel;
        public GameObject CheatPanel;
        public InputField CheatInput;
        public GameObject LBScreen;
        public LBLoginManager LBLogin;
        public LBTableManager LBTable;
        public GameObject LBNoInternet;
        public GameObject LBNameInputPanel;
        public InputField LBNameInput;
        public EnhancedScroller LBScroller;
        public LBUserUI LBOwnRank;

        /// <summary>
        /// Roots are kept in creation order, and the end of Lay activates them in that same order.
        /// </summary>
        private readonly List<GameObject> m_Roots = new List<GameObject>();
        private Transform m_Prefabs;
        private Sprite m_Square;
        private Sprite m_Round;
        /// <summary>
        /// This is the last screen point PressAt used, so Release lets go at the same spot.
        /// </summary>
        private Vector3 m_Pointer;

        /// <summary>
        /// Where the next shot leaves from: the preview's start ball on the launch row.
        /// </summary>
        public Vector3 LaunchPoint { get { return new Vector3(Preview.GetFakeBallPos().x, GamePlayData.StartPosY, 0f); } }

        /// <summary>
        /// A fresh scene: the engine is reset, the entities of an earlier scene are dropped, and
        /// everything is laid out and activated. Run a frame to start the behaviours.
        /// </summary>
        public static Scene Build()
        {
            // Both the engine and the static entity maps are emptied before laying out, so nothing
            // from an earlier scene reaches the new one or the counts in Describe.
            EngineHost.Reset();
            ClearEntities();
            Scene scene = new Scene();
            scene.Lay();
            return scene;
        }

        #region HOST INPUT

        /// <summary>
        /// Raises a game event by name, as a scene button wired to the event does.
        /// </summary>
        public void Raise(string eventName, params object[] param)
        {
            // Enum.Parse is case-sensitive and throws on an unknown name. The sender is null here,
            // while scene buttons pass themselves.
            Events.RaiseEvent((GameEvent)Enum.Parse(typeof(GameEvent), eventName), null, param);
        }

        public void PressAt(Vector2 world)
        {
            // The world point goes through the orthographic camera to screen coordinates and is
            // kept for Release.
            m_Pointer = Camera.WorldToScreenPoint(world);
            EngineHost.SetPointer(m_Pointer, true);
        }

        /// <summary>
        /// Holds the pointer on the nav bar, below the launch point, and drags it to value: the
        /// cosine of the aim angle.
        /// </summary>
        public void DragNavBar(float value)
        {
            // The pointer goes down one unit below the launch point, then the drag begins, then
            // the slider value is set. Its onValueChanged listener forwards the value to the
            // navigator. For example, 0 is a 90 degree aim and 0.5 is 60 degrees.
            PressAt((Vector2)LaunchPoint + new Vector2(0f, -1f));
            Navigator.OnBeginDrag();
            // GameObject.Find only sees active objects, so the nav bar must be active in the
            // hierarchy here.
            GameObject.Find("NavBar").GetComponent<Slider>().value = value;
        }

        /// <summary>
        /// Lets the pointer go, ending a nav bar drag too.
        /// </summary>
        public void Release()
        {
            EngineHost.SetPointer(m_Pointer, false);
            // OnEndDrag is called even when no drag was begun.
            Navigator.OnEndDrag();
        }

        /// <summary>
        /// Clicks the Button on the active object of that name; false if there is none to click.
        /// </summary>
        public bool Click(string objectName)
        {
            // GameObject.Find returns one active object of that name. Rows built from the same
            // helper share child names such as "Price", so those names reach just one of them.
            GameObject go = GameObject.Find(objectName);
            Button button = go != null ? go.GetComponent<Button>() : null;
            // The button must be enabled, active and interactable. Otherwise false comes back and
            // Program prints it as an error.
            if (button == null || !button.IsActive() || !button.IsInteractable())
            {
                return false;
            }
            // The click event is sent to the button directly, as a real pointer click would send
            // it.
            button.OnPointerClick(new PointerEventData(EventSystem.current));
            return true;
        }

        /// <summary>
        /// Types into the InputField on the active object of that name; false if there is none.
        /// </summary>
        public bool Type(string inputName, string text)
        {
            GameObject go = GameObject.Find(inputName);
            InputField input = go != null ? go.GetComponent<InputField>() : null;
            // Unlike Click, no active or interactable check is made on the field itself.
            if (input == null)
            {
                return false;
            }
            input.text = text;
            return true;
        }

        public void Wait(float seconds)
        {
            EngineHost.RunSeconds(seconds);
        }

        public void Frames(int count)
        {
            // A count of zero or less runs no frame.
            for (int i = 0; i < count; i++)
            {
                EngineHost.RunFrame();
            }
        }

        #endregion

        /// <summary>
        /// Sets a field the way Unity's loader sets a serialized one, private or inherited.
        /// </summary>
        public static void Set(object target, string field, object value)
        {
            // DeclaredOnly finds only fields declared on that exact type, so the walk climbs from
            // the runtime type through each base type. This reaches private fields of base
            // classes, and the most derived declaration of the name wins.
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public
                    | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (info != null)
                {
                    // FieldInfo.SetValue throws ArgumentException when the value does not fit the
                    // field's type.
                    info.SetValue(target, value);
                    return;
                }
            }
            // A misspelled field name fails the build here, naming the runtime type.
            throw new MissingFieldException(target.GetType().Name, field);
        }

        // Set for several fields of one object: name, value, name, value...
        static void Fields(object target, params object[] namesAndValues)
        {
            // The array must hold an even number of entries, with a string name at each even
            // index.
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                Set(target, (string)namesAndValues[i], namesAndValues[i + 1]);
            }
        }

        /// <summary>
        /// A data asset with the values its asset file would hold.
        /// </summary>
        static T Asset<T>(params object[] namesAndValues) where T : ScriptableObject
        {
            // The fields are set after CreateInstance returns, so with no pairs, as in
            // Asset<GamePlayData>(), the asset keeps its default values.
            T asset = ScriptableObject.CreateInstance<T>();
            Fields(asset, namesAndValues);
            return asset;
        }

        /// <summary>
        /// The entity maps are static, so a scene built after another one starts from empty maps,
        /// as a fresh run of the game does.
        /// </summary>
        static void ClearEntities()
        {
            // Every public static field of Components that holds an IComponentMap is emptied id by
            // id through Components.Remove.
            foreach (FieldInfo field in typeof(Components).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (field.GetValue(null) is IComponentMap map)
                {
                    foreach (int id in map.GetArrayObjID())
                    {
                        Components.Remove(id);
                    }
                }
            }
        }

        void Lay()
        {
            // The resolution matches the 1080 by 1920 canvas built later in Lay.
            Screen.SetResolution(1080, 1920, true);
            LayerMask.SetLayerName(WallLayer, "Wall");
            LayerMask.SetLayerName(ObstacleLayer, "Obstacle");
            LayerMask.SetLayerName(StopLayer, "StopBall");
            // At 100 pixels a unit, the square is 1 unit across. The round sprite is 0.24 units,
            // twice BallData's 0.12 radius.
            m_Square = Blank(100);
            m_Round = Blank(24);

            // Made first, so it is first in m_Roots and activated first.
            Services = Root("ServicesManager").AddComponent<ServicesManager>();

            Camera = Root("Main Camera").AddComponent<Camera>();
            // The MainCamera tag is what lets Camera.main find it.
            Camera.gameObject.tag = "MainCamera";
            Camera.orthographic = true;
            // Size 8 shows 16 units vertically. At 1080 by 1920 that is 9 units wide, looking from
            // z -10 toward the z 0 plane.
            Camera.orthographicSize = 8f;
            Camera.transform.position = new Vector3(0f, 0f, -10f);

            // Prefabs stay under an inactive root: active themselves, so their clones are active.
            m_Prefabs = new GameObject("Prefabs").transform;
            m_Prefabs.gameObject.SetActive(false);

            // Assets come first because the controllers take BallData, GamePlayData and the other
            // assets. The world comes before the controllers because they look up its children by
            // name through world.Find.
            LayAssets();
            Transform world = Root("World").transform;
            LayWorld(world);
            // Adding a RectTransform turns the plain Transform into one.
            Transform canvas = Root("Canvas").AddComponent<RectTransform>();
            ((RectTransform)canvas).sizeDelta = new Vector2(1080f, 1920f);
            LayControllers(Root("Game").transform, world, canvas);

            // Scene order, ServicesManager first: Awake runs now, Start on the first frame.
            foreach (GameObject root in m_Roots)
            {
                root.SetActive(true);
            }
        }

        #region ASSETS

        void LayAssets()
        {
            GameObject ball = Sprite2D("Ball", m_Prefabs, m_Round);
            GameObject previewBall = Sprite2D("PreviewBall", m_Prefabs, m_Round);
            GameObject hpLabel = Ui("HitPointLabel", m_Prefabs).gameObject;
            hpLabel.AddComponent<Text>();

            // BallData's mask covers all three layers (1792). The preview's CollideLayerAll covers
            // walls and obstacles only (768), leaving out the stop line.
            const int walls = 1 << WallLayer, obstacles = 1 << ObstacleLayer, stop = 1 << StopLayer;
            GamePlayData = Asset<GamePlayData>();
            // The first skin is m_Round itself and is also currentSprite, matching BallIndex 0 and
            // the one unlocked flag in UserData.
            Sprite[] skins = { m_Round, Blank(24), Blank(24) };
            BallsPrefab = Asset<BallsPrefabData>("ballPrefab", ball, "ballPreviewPrefab", previewBall,
                "ballSprites", skins, "currentSprite", skins[0]);
            BallData = Asset<BallData>("Prefab", ball, "Radius", 0.12f, "Speed", 12f, "SpeedX", 24f, "FixedUpdateRate", 100,
                "TickDist2Balls", 6, "NumberBalls", 3, "CollideLayer", (LayerMask)(walls | obstacles | stop));
            PreviewData = Asset<BallLinePreviewData>("Prefab", previewBall, "NumberBalls", 20, "Distance2Balls", 0.4f,
                "BallsAfterReflect", 5, "AngleMin", 10f, "AngleMultiShot", 10f, "IsCollideAll", true,
                "CollideLayerAll", (LayerMask)(walls | obstacles), "CollideLayerWall", (LayerMask)walls, "CollideNothing", (LayerMask)0);
            MoveDownEffect = Asset<MoveDownEffectConfig>("Time", 0.3f, "TimeWaitDown", 0.2f, "EaseType", Ease.OutQuad);
            // The three entries, priced 0, 100 and 200, line up with the three skins and the three
            // IsUnlockBalls flags.
            BallInfos = Asset<BallInfos>("BallInfo", new[] { new BallInfo { Price = 0 }, new BallInfo { Price = 100 }, new BallInfo { Price = 200 } });
            UserData = Asset<UserData>("Ruby", 150, "BallIndex", 0, "IsUnlockBalls", new[] { true, false, false },
                "OneColSkillCount", 3, "OneBallSkillCount", 3, "MultiSkillCount", 3,
                "IsUnlockSkills", new bool[Enum.GetValues(typeof(SkillType)).Length]);
            GameProgressData = Asset<GameProgressData>();
            var starScores = new LevelStarScore[5];
            for (int i = 0; i < starScores.Length; i++)
            {
                // Level i needs 50 + 25i for two stars and 100 + 50i for three, so level 0 needs
                // 50 and 100, and level 4 needs 150 and 300.
                starScores[i] = new LevelStarScore { TwoStars = 50 + 25 * i, ThreeStars = 100 + 50 * i };
            }
            ListLevelsData = Asset<ListLevelsData>("levelStarScores", starScores);
            // The row prefab for the leaderboard is built under the inactive prefab root, like the
            // other prefabs.
            LeaderBoardData = Asset<LeaderBoardData>("balls100Score", "balls100", "levelBest", "levelBest", "levelStar", "levelStar",
                "classicTurn", "classicTurn", "prefabUserUI", UserRow("LBUserRow", m_Prefabs));
            LayObstacleTypes(hpLabel);
        }

        /// <summary>
        /// The obstacle types ClassicController spawns, each under ObstacleType/ObsType1 and
        /// ObsType2: 0 the square, 10-13 the shape turned 0/90/180/270, 100-102 the lasers,
        /// 400 the add-ball item, 500 the direction changer.
        /// </summary>
        void LayObstacleTypes(GameObject hpLabel)
        {
            // The three sprites pair with the three hit point levels 5, 20 and 50 by index.
            SpriteHitPointData spriteHp = Asset<SpriteHitPointData>("Sprites", new[] { Blank(100), Blank(100), Blank(100) },
                "MaxHitPoints", new[] { 5, 20, 50 });
            ObstacleTypeData[] blocks = {
                ObstacleType(0, "Square", 0f, true), ObstacleType(10, "Shape0", 0f, true), ObstacleType(11, "Shape90", 90f, true),
                ObstacleType(12, "Shape180", 180f, true), ObstacleType(13, "Shape270", 270f, true)
            };
            // Only the five block types get a hit point part. The lasers, add-ball and direction
            // changer are built without one.
            foreach (ObstacleTypeData block in blocks)
            {
                block.HitPoint = new ObstacleTypeData.HitPointPart { IsContain = true, HpPrefab = hpLabel, SpriteHp = spriteHp };
            }
            ObstacleType(100, "LaserV", 0f, false).Laser = new ObstacleTypeData.LaserPart { IsContain = true, Type = LaserType.Vertical };
            ObstacleType(101, "LaserH", 0f, false).Laser = new ObstacleTypeData.LaserPart { IsContain = true, Type = LaserType.Horizontal };
            ObstacleType(102, "LaserVH", 0f, false).Laser = new ObstacleTypeData.LaserPart { IsContain = true, Type = LaserType.Both };
            ObstacleType(400, "AddBall", 0f, false).AddBall = new ObstacleTypeData.AddBallPart {
                IsContain = true, BallPrefab = Sprite2D("AddBallClone", m_Prefabs, m_Round)
            };
            // The changer's angles run from 30 to 150 degrees.
            ObstacleType(500, "ChangeDirect", 0f, false).ChangeDirect = new ObstacleTypeData.ChangeDirectPart {
                IsContain = true, AngleMin = 30f, AngleMax = 150f, AngleY = 1f
            };
        }

        /// <summary>
        /// A one-cell obstacle prefab (sprite, box collider on the obstacle layer, child 0 the hit
        /// point anchor, child 1 the shadow) and its type, registered under both art sets.
        /// </summary>
        ObstacleTypeData ObstacleType(int id, string name, float angle, bool hasShadow)
        {
            GameObject prefab = Sprite2D(name, m_Prefabs, m_Square);
            prefab.AddComponent<BoxCollider2D>();
            prefab.layer = ObstacleLayer;
            // The prefab turns about z by the type's angle: 0, 90, 180 or 270 for the shapes, and
            // 0 for the rest.
            prefab.transform.localEulerAngles = new Vector3(0f, 0f, angle);
            // Creating the anchor before the optional shadow is what keeps the anchor at child 0
            // and the shadow at child 1.
            Child("HitPointAnchor", prefab.transform);
            if (hasShadow)
            {
                Sprite2D("Shadow", prefab.transform, m_Square).GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, 0.3f);
            }

            // The name is set after Asset returns, and Shadow.IsContain is set on the part the new
            // asset already holds.
            ObstacleTypeData type = Asset<ObstacleTypeData>("Id", id, "Prefab", prefab);
            type.name = name;
            type.Shadow.IsContain = hasShadow;
            // The same asset instance answers under both art set paths.
            EngineHost.RegisterResource("ObstacleType/ObsType1/" + name, type);
            EngineHost.RegisterResource("ObstacleType/ObsType2/" + name, type);
            return type;
        }

        #endregion

        #region WORLD

        void LayWorld(Transform world)
        {
            // The width is 0.8 × (9 + 0.8 + 1) = 8.64 units, and the height is 0.8 × (10 + 0.9 +
            // 1) = 9.52 units.
            Vector2 size = new Vector2(Cell * (Columns + (Columns - 1) * Space + Border * 2),
                Cell * (Rows + (Rows - 1) * Space + Border * 2));
            PlayArea = Box("PlayArea", world, PlayCenter, size, 0);
            // Both areas stay on layer 0, which neither the ball nor the preview masks include.
            PreviewArea = Box("PreviewArea", world, PlayCenter, size, 0);

            float halfW = size.x * 0.5f;
            float halfH = size.y * 0.5f;
            // The side walls are 1 unit thick and centred half a unit outside the area, at x =
            // ±4.82. Their inner faces sit at ±4.32, on the play area's edges. The top wall's
            // lower face sits at y 5.26, the area's top.
            Box("WallLeft", world, PlayCenter + new Vector2(-halfW - 0.5f, 0f), new Vector2(1f, 20f), WallLayer);
            Box("WallRight", world, PlayCenter + new Vector2(halfW + 0.5f, 0f), new Vector2(1f, 20f), WallLayer);
            Box("WallTop", world, PlayCenter + new Vector2(0f, halfH + 0.5f), new Vector2(12f, 1f), WallLayer);
            // Under the launch row: a returning ball lands on it.
            Box("StopBall", world, PlayCenter + new Vector2(0f, -halfH - 0.5f), new Vector2(12f, 1f), StopLayer);

            // LayControllers later finds these containers by name through world.Find.
            Child("Obstacles", world);
            Child("Balls", world);
            Child("PreviewBalls", world);

            Transform continueFx = Child("ContinueEffect", world);
            // There is one continue effect per column: nine children, ContinueFx0 to ContinueFx8.
            for (int i = 0; i < Columns; i++)
            {
                Child("ContinueFx" + i, continueFx).gameObject.AddComponent<ParticleSystem>();
            }

            for (int i = 0; i < 2; i++)
            {
                // Both tutorial arrows start inactive, each with an Off and an On sprite child.
                Transform arrow = Child(i == 0 ? "TutorialArrow" : "TutorialArrowTarget", world, false);
                Sprite2D("Off", arrow, m_Square);
                Sprite2D("On", arrow, m_Square);
            }
        }

        BoxCollider2D Box(string name, Transform parent, Vector2 center, Vector2 size, int layer)
        {
            Transform t = Child(name, parent);
            // The position is set after parenting, so it is a world position. The layer decides
            // which masks hit the box.
            t.position = center;
            t.gameObject.layer = layer;
            BoxCollider2D box = t.gameObject.AddComponent<BoxCollider2D>();
            box.size = size;
            return box;
        }

        // An effect object: a sprite with particles, kept under the prefabs.
        GameObject Effect(string name)
        {
            // These templates sit under the inactive prefab root, so their particle systems do not
            // run there.
            GameObject go = Sprite2D(name, m_Prefabs, m_Square);
            go.AddComponent<ParticleSystem>();
            return go;
        }

        #endregion

        #region CONTROLLERS AND UI

        void LayControllers(Transform game, Transform world, Transform canvas)
        {
            // Each controller sits on its own child of the Game root, named after its type.
            Events = Component<EventController>(game, "EventController");
            EventLog log = Component<EventLog>(game, "EventLog");
            Data = Component<DataController>(game, "DataController");
            Analytic = Component<AnalyticController>(game, "AnalyticController");
            Tutorial = Component<TutorialController>(game, "TutorialController");
            Classic = Component<ClassicController>(game, "ClassicController");
            Balls = Component<BallController>(game, "BallController");
            Obstacles = Component<ObstacleController>(game, "ObstacleController");
            Preview = Component<BallLinePreviewController>(game, "BallLinePreviewController");
            BallScreen = Component<BallScreenController>(game, "BallScreenController");
            Cheat = Component<CheatCodeController>(game, "CheatCodeController");
            LeaderBoard = Component<LeaderBoardController>(game, "LeaderBoardController");

            // The array holds ten behaviours. ObstacleController and NavigatorController are not
            // among them.
            Set(Events, "m_Behaviours", new MonoBehaviour[] {
                log, Data, Analytic, Tutorial, Classic, Balls, Preview, BallScreen, Cheat, LeaderBoard
            });

            // Set stores the asset references themselves, so DataController, Cheat, BallScreen and
            // Describe all read the same UserData and ListLevelsData objects.
            Fields(Data, "m_UserData", UserData, "m_GameProgress", GameProgressData,
                "m_ListLevelData", ListLevelsData, "m_RewardData", Asset<RewardData>(),
                "m_LeaderBoardData", LeaderBoardData);
            Set(Analytic, "m_GameProgress", GameProgressData);

            var hitEffect = Asset<ObsHitEffectConfig>("HitEffect", Effect("HitFx"), "EffectTime", 0.3f);
            var laserEffect = Asset<LaserEffectConfig>("LaserV", Effect("LaserVFx").transform, "LaserH", Effect("LaserHFx").transform);

            RectTransform hpLabels = Ui("HitPointLabels", canvas);
            // The grid size, spacing and border are the constants LayWorld used for PlayArea, so
            // ClassicController works on the same grid. m_AnchorsPlayArea is an empty array.
            Fields(Classic, "m_Camera", Camera, "m_ParentObj", world.Find("Obstacles"), "m_ParentHP", hpLabels,
                "m_TotalRow", Rows, "m_TotalColumn", Columns, "m_Space", Space, "m_SpaceAtBorder", Border,
                "m_PlayArea", PlayArea, "m_AnchorsPlayArea", new AnchorByPlayArea[0],
                "m_GamePlayData", GamePlayData, "m_GameProgress", GameProgressData, "m_HitEffectConfig", hitEffect,
                "m_LaserEffectConfig", laserEffect, "m_MoveDownEffect", MoveDownEffect,
                "m_ContinueEffect", world.Find("ContinueEffect").gameObject);

            var colors = Asset<BallColorData>("RaiseDamColor", Color.red, "OneBallColor", Color.yellow);
            // The label starts inactive, so GameObject.Find misses it and EventLog reports
            // "(hidden)" until something shows it.
            BallCountText = Text("BallCount", canvas, string.Empty);
            BallCountText.gameObject.SetActive(false);
            GameObject oneBallFx = Sprite2D("OneBallFx", m_Prefabs, m_Round);
            oneBallFx.AddComponent<TrailRenderer>();

            Set(Obstacles, "m_BallData", BallData);
            Fields(Balls, "m_BallData", BallData, "m_BallsPrefabData", BallsPrefab, "m_StartDirect", Vector3.up,
                "m_ParentBalls", world.Find("Balls"), "m_StopBallObj", world.Find("StopBall").gameObject,
                "m_TopWallObj", world.Find("WallTop").gameObject, "m_TextBallCount", BallCountText,
                "m_ObsController", Obstacles, "m_BallColor", colors, "m_OneBallEffect", oneBallFx,
                "m_OneBallBreakFx", Effect("OneBallBreakFx"));

            // The nav bar: a slider whose value goes to the navigator (drag state from the host).
            Slider navBar = Ui("NavBar", canvas).gameObject.AddComponent<Slider>();
            // A range of -1 to 1 covers every cosine, matching DragNavBar's value.
            navBar.minValue = -1f;
            navBar.maxValue = 1f;
            // The navigator sits on the NavBar object itself, so the GameObject.Find("NavBar") in
            // DragNavBar reaches the slider on the same object.
            Navigator = navBar.gameObject.AddComponent<NavigatorController>();
            navBar.onValueChanged.AddListener(Navigator.OnValueChanged);

            var handConfig = Asset<TutorialHandConfig>("scaleBig", new Vector3(1.2f, 1.2f, 1f),
                "scaleAnimCurve", AnimationCurve.EaseInOut(0f, 0f, 1f, 1f), "moveAnimCurve", AnimationCurve.EaseInOut(0f, 0f, 1f, 1f));
            Text addBallFx = Text("AddBallFx", canvas, string.Empty);
            addBallFx.gameObject.SetActive(false);

            // The preview gets the navigator, the two tutorial arrows from the world and a canvas
            // hand object, besides the data assets it shares with the balls.
            Fields(Preview, "m_BallData", BallData, "m_BallLinePreviewData", PreviewData,
                "m_BallsPrefabData", BallsPrefab, "m_GamePlayData", GamePlayData, "m_BallColor", colors,
                "m_Camera", Camera, "m_PreviewArea", PreviewArea, "m_ParentObj", world.Find("PreviewBalls"),
                "m_BallCountRect", BallCountText.rectTransform, "m_AddBallFx", addBallFx.rectTransform,
                "m_AddBallCurve", AnimationCurve.EaseInOut(0f, 0f, 1f, 1f), "m_AddBallFxTime", 0.5f,
                "m_AddBallYPosDes", 60f, "m_NavBarController", Navigator,
                "m_TutorialArrow", world.Find("TutorialArrow"),
                "m_TutorialArrowTarget", world.Find("TutorialArrowTarget"),
                "m_TutorialHand", Ui("AimHand", canvas), "m_TutorialHandConfig", handConfig);

            Fields(Tutorial, "m_Hand", Ui("TutorialHand", canvas).gameObject,
                "m_TextHand", Text("TutorialTextHand", canvas, "Release to shoot").gameObject,
                "m_Dark", Ui("TutorialDark", canvas).gameObject,
                "m_CloneBallsBack", Ui("TutorialBallsBack", canvas).gameObject);

            // These run after Events is assigned because the shop rows store Events in their
            // m_EventController field.
            LayMenus(canvas);
            LayShop(canvas);
            LayLeaderBoard(canvas);
        }

        /// <summary>
        /// The tab bar, the in-game buttons, the settings panel and the cheat code panel.
        /// </summary>
        void LayMenus(Transform canvas)
        {
            // Each button raises its event when clicked. These object names are what the host's
            // click command takes.
            RectTransform tabs = Ui("TabBar", canvas);
            EventButton("TabShopButton", tabs, GameEvent.CLICK_TAB_SHOP);
            EventButton("TabLeaderBoardButton", tabs, GameEvent.CLICK_TAB_LB);
            EventButton("TabClassicButton", tabs, GameEvent.CLICK_TAB_CLASSIC);
            EventButton("Tab100BallsButton", tabs, GameEvent.CLICK_TAB_100_BALL);
            EventButton("TabLevelButton", tabs, GameEvent.CLICK_TAB_LEVEL);
            EventButton("SettingButton", tabs, GameEvent.CLICK_SETTING);

            RectTransform hud = Ui("GameHud", canvas);
            EventButton("PauseButton", hud, GameEvent.CLICK_PAUSE);
            EventButton("ResumeButton", hud, GameEvent.CLICK_CLOSE_PAUSE);
            EventButton("MenuButton", hud, GameEvent.CLICK_MENU);
            EventButton("BallsBackButton", hud, GameEvent.TEST_BALLS_BACK);

            SettingsPanel = Ui("SettingsPanel", canvas).gameObject;
            EventButton("SoundButton", SettingsPanel.transform, GameEvent.CLICK_SOUND);
            EventButton("CloseSettingButton", SettingsPanel.transform, GameEvent.CLICK_CLOSE_SETTING);

            CheatPanel = Ui("CheatPanel", canvas).gameObject;
            // The host types into this field with "type CheatInput ...".
            CheatInput = Ui("CheatInput", CheatPanel.transform).gameObject.AddComponent<InputField>();
            EventButton("CheatCloseButton", CheatPanel.transform, GameEvent.CLOSE_CHEAT_CODE);
            Fields(Cheat, "m_PanelCheatCode", CheatPanel, "m_InputField", CheatInput,
                "m_ListLevelData", ListLevelsData, "m_UserData", UserData);
        }

        /// <summary>
        /// The ball shop: one row per ball (price, lock, price tag, selected mark), its button
        /// calling BallUI.OnClick.
        /// </summary>
        void LayShop(Transform canvas)
        {
            RectTransform shop = Ui("ShopScreen", canvas);
            // There is one row per BallInfo entry, three here.
            BallRows = new BallUI[BallInfos.BallInfo.Length];
            for (int i = 0; i < BallRows.Length; i++)
            {
                RectTransform row = Ui("ShopBall" + i, shop);
                BallUI ui = row.gameObject.AddComponent<BallUI>();
                // Shop rows call BallUI.OnClick directly instead of raising an event.
                row.gameObject.AddComponent<Button>().onClick.AddListener(ui.OnClick);
                // Every row has children with the same names, so only the row objects ShopBall0 to
                // ShopBall2 have unique names.
                Fields(ui, "m_EventController", Events, "m_Price", Text("Price", row, string.Empty),
                    "m_LockObj", Ui("Lock", row).gameObject, "m_PriceObj", Ui("PriceTag", row).gameObject,
                    "m_SelectedObj", Ui("Selected", row).gameObject);
                BallRows[i] = ui;
            }
            // Rows are passed in index order, so row i stands for BallInfo entry i.
            Fields(BallScreen, "m_Balls", BallRows, "m_BallInfos", BallInfos, "m_UserData", UserData,
                "m_BallsPrefab", BallsPrefab);
        }

        /// <summary>
        /// The leaderboard screen. Its children keep the order LeaderBoardController reads:
        /// 1 the login panel, 2 the table, 3 the no-internet panel.
        /// </summary>
        void LayLeaderBoard(Transform canvas)
        {
            LBScreen = Ui("LBScreen", canvas).gameObject;
            Transform screen = LBScreen.transform;
            // Creation order sets sibling order: this note is child 0, ahead of the login, table
            // and no-internet children.
            GameObject comingSoon = Ui("LBComingSoon", screen).gameObject;

            LBLogin = Ui("LBLogin", screen).gameObject.AddComponent<LBLoginManager>();
            Button fbLogin = EventButton("FBLoginButton", LBLogin.transform, GameEvent.CLICK_FB_LOGIN);
            Button guestLogin = EventButton("GuestLoginButton", LBLogin.transform, GameEvent.CLICK_GUEST_LOGIN);
            LBNameInputPanel = Ui("NameInputPanel", LBLogin.transform).gameObject;
            LBNameInput = Ui("NameInput", LBNameInputPanel.transform).gameObject.AddComponent<InputField>();
            EventButton("ConfirmNameButton", LBNameInputPanel.transform, GameEvent.CLICK_CONFIRM_NAME);
            EventButton("CloseNameInputButton", LBNameInputPanel.transform, GameEvent.CLOSE_INPUT_NAME_LB);
            Fields(LBLogin, "m_LoginButtons", new[] { fbLogin, guestLogin },
                "m_NameInputPanel", LBNameInputPanel, "m_NameInput", LBNameInput);

            LBTable = Ui("LBTable", screen).gameObject.AddComponent<LBTableManager>();
            string[] tabs = { "World", "Friend", "Level", "Classic", "Balls100" };
            GameEvent[] tabEvents = {
                GameEvent.CLICK_WORLD_LB, GameEvent.CLICK_FRIEND_LB, GameEvent.CLICK_LEVEL_LB,
                GameEvent.CLICK_CLASSIC_LB, GameEvent.CLICK_100BALL_LB
            };
            // Each tab makes a button named LB{tab}Button with an indicator child LB{tab}On stored
            // in m_{tab}On. For example, "World" gives LBWorldButton, LBWorldOn and m_WorldOn.
            for (int i = 0; i < tabs.Length; i++)
            {
                Button tab = EventButton("LB" + tabs[i] + "Button", LBTable.transform, tabEvents[i]);
                Set(LBTable, "m_" + tabs[i] + "On", Ui("LB" + tabs[i] + "On", tab.transform).gameObject);
            }
            GameObject board = Ui("LBBoard", LBTable.transform).gameObject;
            // The ScrollRect shares the scroller's object, and its content is LBContent, whose
            // active children Describe lists as table rows.
            LBScroller = Ui("LBScroller", board.transform).gameObject.AddComponent<EnhancedScroller>();
            ScrollRect scrollRect = LBScroller.gameObject.AddComponent<ScrollRect>();
            scrollRect.content = Ui("LBContent", LBScroller.transform);
            LBScroller.ScrollRect = scrollRect;
            LBOwnRank = UserRow("LBOwnRank", board.transform);
            GameObject comingSoonFriend = Ui("LBComingSoonFriend", LBTable.transform).gameObject;

            LBNoInternet = Ui("LBNoInternet", screen).gameObject;

            Fields(LeaderBoard, "m_ScreenLB", LBScreen, "m_MainUserUI", LBOwnRank, "m_LeaderBoard", board,
                "m_ComingSoonFriend", comingSoonFriend, "m_ComingSoonLB", comingSoon,
                "m_ConfigData", LeaderBoardData, "m_GameProgress", GameProgressData,
                "m_ScrollRectLB", LBScroller);
        }

        /// <summary>
        /// A leaderboard row: rank, name, score and the star count (shown in Level mode).
        /// </summary>
        LBUserUI UserRow(string name, Transform parent)
        {
            RectTransform row = Ui(name, parent);
            LBUserUI ui = row.gameObject.AddComponent<LBUserUI>();
            // The row prefab and the own-rank row both carry this identifier, the row prefab's
            // name.
            ui.cellIdentifier = "LBUserRow";
            // RowText finds these children by the names Rank, Name, Score, StarObj and Star.
            Fields(ui, "m_Rank", Text("Rank", row, string.Empty), "m_Name", Text("Name", row, string.Empty),
                "m_Score", Text("Score", row, string.Empty));
            RectTransform star = Ui("StarObj", row);
            Fields(ui, "m_StarObj", star.gameObject, "m_Star", Text("Star", star, string.Empty));
            return ui;
        }

        /// <summary>
        /// A button that raises the event, with itself as the sender, as the scene's buttons do.
        /// </summary>
        Button EventButton(string name, Transform parent, GameEvent gameEvent)
        {
            Button button = Ui(name, parent).gameObject.AddComponent<Button>();
            // The lambda captures the button and the event. Events is read when the button is
            // clicked, not when the button is built.
            button.onClick.AddListener(() => Events.RaiseEvent(gameEvent, button));
            return button;
        }

        #endregion

        #region OBJECT HELPERS

        /// <summary>
        /// A root object, built inactive and activated with the others once laid out.
        /// </summary>
        GameObject Root(string name)
        {
            GameObject go = new GameObject(name);
            // The root stays inactive until the end of Lay, so no Awake runs while its fields are
            // still unset.
            go.SetActive(false);
            m_Roots.Add(go);
            return go;
        }

        static Transform Child(string name, Transform parent, bool active = true)
        {
            GameObject go = new GameObject(name);
            // Passing false keeps local values, so the child starts at its parent's origin. Box
            // sets the world position afterward.
            go.transform.SetParent(parent, false);
            // An active child under an inactive parent is still inactive in the hierarchy.
            go.SetActive(active);
            return go.transform;
        }

        static T Component<T>(Transform parent, string name) where T : Component
        {
            return Child(name, parent).gameObject.AddComponent<T>();
        }

        static RectTransform Ui(string name, Transform parent)
        {
            return Child(name, parent).gameObject.AddComponent<RectTransform>();
        }

        static Text Text(string name, Transform parent, string text)
        {
            Text label = Ui(name, parent).gameObject.AddComponent<Text>();
            label.text = text;
            return label;
        }

        static GameObject Sprite2D(string name, Transform parent, Sprite sprite)
        {
            GameObject go = Child(name, parent).gameObject;
            go.AddComponent<SpriteRenderer>().sprite = sprite;
            return go;
        }

        /// <summary>
        /// Placeholder art: a blank square texture, 100 pixels a unit.
        /// </summary>
        static Sprite Blank(int pixels)
        {
            // The pivot is the centre and there are 100 pixels a unit, so a sprite is pixels / 100
            // units across.
            return Sprite.Create(new Texture2D(pixels, pixels), new Rect(0f, 0f, pixels, pixels), new Vector2(0.5f, 0.5f), 100f);
        }

        #endregion

        #region STATE

        /// <summary>
        /// A short summary: rubies, balls, the board by rows, tutorial, cheat and leaderboard.
        /// </summary>
        public string Describe()
        {
            StringBuilder sb = new StringBuilder();
            // This counts ball entities whose IsActive flag is true.
            int shown = Components.MapBall.GetArrayObjID().Count(id => Components.MapIsActive.Get(id).Value);
            sb.AppendLine("rubies " + UserData.Ruby + ", ball " + UserData.BallIndex + ", unlocked ["
                + string.Join(",", UserData.IsUnlockBalls) + "]");
            sb.AppendLine("ball count label " + (BallCountText.gameObject.activeSelf ? BallCountText.text : "(hidden)")
                + ", balls shown " + shown + ", launch " + LaunchPoint);

            // Live obstacles are those not flagged disabled. They are grouped by row, with the
            // highest row number printed first.
            var live = Components.MapObstacle.GetArrayObjID().Where(id => !Components.MapIsDisable.Get(id).Value);
            foreach (var row in live.GroupBy(id => Components.MapObstacle.Get(id).Row).OrderByDescending(g => g.Key))
            {
                sb.AppendLine("row " + row.Key + ": " + string.Join(", ", row.Select(ObstacleText)));
            }

            // A null levelStates array counts as zero unlocked levels.
            sb.AppendLine("tutorial done " + Systems.Tutorial.IsDoneTutorial() + ", levels unlocked "
                + Array.FindAll(ListLevelsData.levelStates ?? new LevelState[0], s => s.IsUnlock).Length
                + ", cheat panel " + CheatPanel.activeSelf);
            sb.Append("leaderboard " + LBPanels());
            // The table rows and the own rank are listed only while the scroller is active in the
            // hierarchy. Rows come in content order, skipping inactive cells.
            if (LBScroller.gameObject.activeInHierarchy)
            {
                foreach (Transform cell in LBScroller.ScrollRect.content)
                {
                    if (cell.gameObject.activeSelf)
                    {
                        sb.Append("\n  " + RowText(cell));
                    }
                }
                sb.Append("\n  own " + (LBOwnRank.gameObject.activeSelf ? RowText(LBOwnRank.transform) : "(hidden)"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// The leaderboard panels shown: no internet, login, table (or the friends' note).
        /// </summary>
        string LBPanels()
        {
            // This returns "closed" when the screen is not active in the hierarchy. Otherwise the
            // open panels are joined with " + ", for example "no internet + login".
            if (!LBScreen.activeInHierarchy)
            {
                return "closed";
            }
            var shown = new List<string>();
            if (LBNoInternet.activeSelf)
            {
                shown.Add("no internet");
            }
            if (LBLogin.gameObject.activeSelf)
            {
                shown.Add(LBNameInputPanel.activeSelf ? "login with name input" : "login");
            }
            if (LBTable.gameObject.activeSelf)
            {
                shown.Add(LBScroller.gameObject.activeInHierarchy ? "table" : "table (friends: coming soon)");
            }
            return shown.Count > 0 ? string.Join(" + ", shown) : "no panel open";
        }

        static string ObstacleText(int id)
        {
            // The first matching component wins, checked in the order hit point, laser, add-ball,
            // then change-direction. A block might read "c3 block hp 12".
            string kind = Components.MapHitPoint.IsContain(id) ? "block hp " + Components.MapHitPoint.Get(id).Value
                : Components.MapLaser.IsContain(id) ? "laser " + Components.MapLaser.Get(id).Type
                : Components.MapAddBall.IsContain(id) ? "add-ball"
                : Components.MapChangeDirection.IsContain(id) ? "change-direction" : "other";
            return "c" + Components.MapObstacle.Get(id).Col + " " + kind;
        }

        static string RowText(Transform row)
        {
            string text = "#" + row.Find("Rank").GetComponent<Text>().text + " " + row.Find("Name").GetComponent<Text>().text
                + " " + row.Find("Score").GetComponent<Text>().text;
            Transform star = row.Find("StarObj");
            // The star count is added only while StarObj is active.
            return star.gameObject.activeSelf ? text + " stars " + star.Find("Star").GetComponent<Text>().text : text;
        }

        #endregion
    }

    /// <summary>
    /// The debug output of the example: every event on the bus, the ball count label as the
    /// balls leave, and each obstacle's hit points as they fall.
    /// </summary>
    public class EventLog : MonoBehaviour, IEventListener
    {
        /// <summary>
        /// This holds the last hit points seen per entity id. The first sighting of an id only
        /// records its value, so only later changes are logged.
        /// </summary>
        private readonly Dictionary<int, int> m_HitPoints = new Dictionary<int, int>();
        private string m_BallCount;

        public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
        {
            string args = string.Empty;
            // A null param counts as empty. Collections other than strings print in brackets, so
            // an int array {1, 2} adds " [1 2]".
            foreach (object value in param ?? new object[0])
            {
                var list = value as System.Collections.IEnumerable;
                args += " " + (list != null && !(value is string) ? "[" + string.Join(" ", list.Cast<object>()) + "]" : value);
            }
            Debug.Log("[event] " + gameEvent + args);
        }

        private void Update()
        {
            foreach (int id in Components.MapHitPoint.GetArrayObjID())
            {
                int hp = Components.MapHitPoint.Get(id).Value;
                // A change is logged only while the entity is still an obstacle, with "(disabled)"
                // added when its disable flag is set.
                if (m_HitPoints.TryGetValue(id, out int old) && old != hp && Components.MapObstacle.IsContain(id))
                {
                    ObstacleComponent obstacle = Components.MapObstacle.Get(id);
                    Debug.Log("[hit] obstacle at row " + obstacle.Row + " col " + obstacle.Col + ": hp " + old + " -> " + hp
                        + (Components.MapIsDisable.Get(id).Value ? " (disabled)" : string.Empty));
                }
                m_HitPoints[id] = hp;
            }

            // Find returns null while the label is inactive, giving "(hidden)". Each distinct
            // label text is logged once, when it changes.
            GameObject label = GameObject.Find("BallCount");
            string count = label != null ? label.GetComponent<Text>().text : "(hidden)";
            if (count != m_BallCount)
            {
                Debug.Log("[balls] count label " + count);
                m_BallCount = count;
            }
        }
    }
}
