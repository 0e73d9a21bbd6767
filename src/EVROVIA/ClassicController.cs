/*
 * Runs the Classic game mode: it builds a grid over a 2D play area, spawns a new row of obstacles
 * at the top every turn, and moves all live obstacles down one row at the end of each turn. Each
 * obstacle is a Unity object whose instance ID keys entries in the shared `Components` maps and is
 * registered with one or more `Groups`. `BehaviourStart` must run before any event, because
 * `Setup` fills the grid size, zero point and level table that every spawn and move uses.
 * `OnEventRaise` drives the game: a start event resets and spawns the first row; each end-turn
 * event clears activated obstacles, moves the rest down, checks for loss and spawns the next row.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

namespace EVROVIA
{

	public class ClassicController : MonoBehaviour, IEventListener, IEventBehaviour {

		#region EDITOR
		/// <summary>
		/// The camera is used to fit the play area to the screen width and to map world points into
		/// the HP canvas.
		/// </summary>
		[SerializeField] Camera m_Camera;
		[SerializeField] Transform m_ParentObj;
		[SerializeField] Transform m_ParentHP;

		/// <summary>
		/// Row and column counts of the grid. New rows spawn at row `m_TotalRow - 2`, and rows at
		/// `m_TotalRow - 1` or above count as outside the play area.
		/// </summary>
		[SerializeField] int m_TotalRow;
		[SerializeField] int m_TotalColumn;
		/// <summary>
		/// Gap between cells and margin at the edges, both measured in cell units, because `Setup`
		/// divides the play area by cells plus gaps plus margins.
		/// </summary>
		[SerializeField] float m_Space;
		[SerializeField] float m_SpaceAtBorder;

		[SerializeField] BoxCollider2D m_PlayArea;
		[SerializeField] bool m_IsScaleFitScreenWidth;
		[SerializeField] AnchorByPlayArea[] m_AnchorsPlayArea;

		[SerializeField] GamePlayData m_GamePlayData;
		[SerializeField] GameProgressData m_GameProgress;

		[Header ("Config Effect")]
		[SerializeField] ObsHitEffectConfig m_HitEffectConfig;
		[SerializeField] LaserEffectConfig m_LaserEffectConfig;
		[SerializeField] MoveDownEffectConfig m_MoveDownEffect;

		[Header ("Continue Effect")]
		[SerializeField] GameObject m_ContinueEffect;

		#endregion
		#region PRIVATE ATTRIBUTE

		/// <summary>
		/// Obstacle type assets keyed by their `Id`. The dictionary is filled once by `ReloadData`,
		/// and a later asset with the same `Id` overwrites an earlier one.
		/// </summary>
		private Dictionary<int, ObstacleTypeData> m_ObstacleTypes = new Dictionary<int, ObstacleTypeData> ();
		/// <summary>
		/// Spawn-time row, column and type for each spawned object, keyed by instance ID.
		/// `UpdateObstacle` reads it back, so an entry must exist before that call.
		/// </summary>
		private Dictionary<int, ObstacleData> m_DictData = new Dictionary<int, ObstacleData> ();

		/// <summary>
		/// Bonus type IDs that `SpawnBonus` picks from uniformly, so each has a one-in-four chance.
		/// </summary>
		private int[] m_IdBonusArr = new int [] {
			500, 100, 101, 102
		};

		/// <summary>
		/// Type IDs for ordinary obstacles. Duplicates weight the draw: eight of the twelve entries
		/// are 0, so type 0 is picked with probability 8/12, and types 10 to 13 with 1/12 each.
		/// </summary>
		private int[] m_IdNormalObs = new int[] {
			000, 000, 000, 000, 
			000, 000, 000, 000, 
			010, 011, 012, 013, 
		};

		private ParticleSystem[] m_ContinueEffects;

		private EventController m_EventController;
		private bool m_IsShowOutsideObstacle;

		private int m_WaveIndex;

		/// <summary>
		/// One slot per column for the row being spawned: it holds the spawned instance ID, or 0
		/// where the column stays empty.
		/// </summary>
		private int[] m_NewRowObsArr;

		private Vector2 m_GridSize;
		private Vector3 m_ZeroPoint;
		/// <summary>
		/// Start position for the next turn. It is received through `UPDATE_NEXT_POS`, handed to
		/// activated add-ball obstacles, and sent with `TEST_NEXT_TURN`.
		/// </summary>
		private Vector2 m_NextStartPos;
		private float m_TimeDelayNextTurn;

		/// <summary>
		/// -1 means the A/B value has not been read yet; `ReloadData` re-reads it while it is
		/// negative.
		/// </summary>
		private int m_ABTestArt = -1;
		#endregion

		/// <summary>
		/// The play area is scaled first because `Setup` derives the grid size from the collider's
		/// final size. The effect groups get their configs before any obstacle is spawned into
		/// them.
		/// </summary>
		public void BehaviourStart (EventController eventController)
		{
			m_EventController = eventController;

			if (m_IsScaleFitScreenWidth) {
				ScalePlayAreaFitScreenWidth ();
			}

			// `ExploseEffectGroup` is given the laser config as well, so laser and explosion
			// effects share one configuration.
			var hitEffGroup = (HitEffectGroup)Groups.ObstacleHitEffect;
			hitEffGroup.SetConfig (m_HitEffectConfig);

			var laserEffGroup = (LaserEffectGroup)Groups.LaserEffect;
			laserEffGroup.SetConfig (m_LaserEffectConfig);

			var exploseEffGroup = (ExploseEffectGroup)Groups.ExploseEffect;
			exploseEffGroup.SetConfig (m_LaserEffectConfig);

			Setup ();

			// Set continue effects
			int continueEffCount = m_ContinueEffect.transform.childCount;
			m_ContinueEffects = new ParticleSystem [continueEffCount];

			for (int i = 0; i < continueEffCount; i++) {
				m_ContinueEffects [i] = m_ContinueEffect.transform.GetChild (i).GetComponent<ParticleSystem> ();
				m_ContinueEffects [i].gameObject.SetActive (false);
				m_ContinueEffects [i].transform.position = Systems.ObsPos.GetObstaclePosition (0, i, 1, 1);
			}

			// The A/B value is read again after `Setup`, so it also holds when `Setup` skipped
			// `ReloadData` because types were already loaded.
			m_ABTestArt = ServicesManager.ABTest ().GetValue ("ABTestArt");
		}

		public void BehaviourUpdate () {
		}

		public void BehaviourFixedUpdate (float deltaTime) {
  		}

		/// <summary>
		/// Dispatches the game events this controller reacts to; any other event is ignored.
		/// </summary>
		public void OnEventRaise (GameEvent gameEvent, System.Object sender, params System.Object [] param)
		{
			switch (gameEvent) {
				case GameEvent.TEST_START_NEW:
					{
						// The position system is initialised on every new game with the grid
						// values computed in `Setup`, before any obstacle is placed.
						Systems.ObsPos.Init (m_Space, m_GridSize, m_ZeroPoint);
						Components.GameMode = Mode.Classic;
						Systems.HitPoint.GameMode = Mode.Classic;

						ClearOldObstacle ();

						m_WaveIndex = 0;
						// The first row spawns with wave 0 (so its HP is 1), and the
						// post-increment leaves `m_WaveIndex` at 1.
						SpawnNewRow (m_WaveIndex++);

						m_EventController.RaiseEvent (GameEvent.LOG_PLAY, Mode.Classic, new object [] {0});
					}
					break;

				case GameEvent.TEST_END_TURN:
					{
						// m_WaveIndex counts the turns of this game, the one ending included.
						m_GameProgress.BestTurnClassic = Mathf.Max (m_GameProgress.BestTurnClassic, m_WaveIndex);
						// Activated lasers, add-balls and direction changers are disabled first,
						// so `MoveAllObstacleDown` skips them and does not count them toward a
						// loss.
						UpdateObstacleEndTurn ();
						MoveAllObstacleDown ();

						// The new row spawns after the move, so it is not shifted down in the same
						// turn. It starts in row `m_TotalRow - 2`, just below the hidden top row.
						SpawnNewRow (m_WaveIndex++);

						// The next turn is delayed until the move tween and the extra wait have
						// finished. For example, 0.3 + 0.2 gives a 0.5 s wait.
						m_TimeDelayNextTurn = m_MoveDownEffect.Time + m_MoveDownEffect.TimeWaitDown;
						StartCoroutine(IE_DelayNextTurn ( m_TimeDelayNextTurn));
					}
					break;

				case GameEvent.CLICK_MENU:
					ClearOldObstacle ();
					break;

				case GameEvent.CONTINUE_AFTER_LOSE:
					// Positions are snapped before the danger rows are cleared, so obstacles left
					// from interrupted tweens sit on their grid cells.
					ResetObsPosAfterClickContinue ();
					ContinueAfterLose ();
					break;

				case GameEvent.UPDATE_NEXT_POS:
					// The payload is cast to `Vector3` and stored as a `Vector2`, so its z value
					// is dropped.
					m_NextStartPos = (Vector3) param [0];
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// Loads every obstacle type asset from one of two resource folders, chosen by the A/B
		/// value: 0 selects `ObsType1`, and any other value selects `ObsType2`.
		/// </summary>
		private void ReloadData ()
		{
			if (m_ABTestArt < 0) {
				m_ABTestArt = ServicesManager.ABTest().GetValue("ABTestArt");
			}

			ObstacleTypeData[] datas = null;

			if (m_ABTestArt == 0) {
				Debug.Log ("Load obstype 1");
				datas = Resources.LoadAll<ObstacleTypeData> ("ObstacleType/ObsType1");
			} else {
				Debug.Log ("Load obstype 2");
				datas = Resources.LoadAll<ObstacleTypeData> ("ObstacleType/ObsType2");
			}

			m_ObstacleTypes.Clear ();
			for (int i = 0; i < datas.Length; i++) {
				m_ObstacleTypes [datas [i].Id] = datas [i];
			}
		}

		/// <summary>
		/// Makes the play area collider as wide as the orthographic view, which is
		/// `orthographicSize * aspect * 2`, and keeps its height-to-width ratio. For example, size
		/// 5 and aspect 0.5 give a width of 5, so a 10×20 area becomes 5×10. Anchors are then
		/// updated to the new size.
		/// </summary>
		private void ScalePlayAreaFitScreenWidth ()
		{
			float screenWidth = m_Camera.orthographicSize * m_Camera.aspect * 2;
			Vector2 newSize = m_PlayArea.size;

			float scl = newSize.y / newSize.x;
			newSize.x = screenWidth;
			newSize.y = screenWidth * scl;

			m_PlayArea.size = newSize;

			for (int i = 0; i < m_AnchorsPlayArea.Length; i++) {
    			m_AnchorsPlayArea[i].UpdatePlayArea ();
  			}
		}

		/// <summary>
		/// Without a parent object, setup stops early, and grid size, level table and zero point
		/// stay unset.
		/// </summary>
		private void Setup ()
		{
			if (m_ParentObj == null) {
				Debug.LogError ("No Parent object");
				return;
			}

			if (m_ObstacleTypes.Count == 0) {
				ReloadData ();
			}
            float _w = m_PlayArea.size.x;
            float _h = m_PlayArea.size.y;
            // Total extent in cell units, used as the divisor. For example, with 7 columns, a
            // space of 0.1 and a border of 0.5, the width is 7 + 0.6 + 1 = 8.6, so an 8.6-wide
            // area gives cells 1 unit wide.
            float _totalHeigh = m_TotalRow + (m_TotalRow - 1) * m_Space + m_SpaceAtBorder * 2;
            float _totalWid = m_TotalColumn + (m_TotalColumn - 1) * m_Space + m_SpaceAtBorder * 2;
            m_GridSize = new Vector2(_w / _totalWid, _h / _totalHeigh);

            m_NewRowObsArr = new int [m_TotalColumn];

			Components.LevelTable = new LevelTableComponent (m_TotalRow, m_TotalColumn);
			// The zero point is the collider's centre moved down half its height and then up half
			// a cell, so it marks the centre of the bottom row.
			m_ZeroPoint = m_PlayArea.transform.position + (Vector3) m_PlayArea.offset;
			m_ZeroPoint.y -= m_PlayArea.size.y * 0.5f;
			m_ZeroPoint.y += m_GridSize.y * 0.5f;
		}

		/// <summary>
		/// Places a new obstacle and its attachments using the row and column stored in
		/// `m_DictData`. It also registers the obstacle's world position with the idle effect
		/// system.
		/// </summary>
		public void UpdateObstacle (GameObject obj, GameObject hpObj, GameObject laserV, GameObject laserH, GameObject exploseA, int row, int col) {
			ObstacleData data = m_DictData [obj.GetInstanceID ()];
			ObstacleTypeData typeData = GetObstacleTypeData (data.TypeID);

			obj.name = typeData.name + " (" + data.Row + ", " + data.Col + ")";
			obj.transform.SetParent (m_ParentObj);
			obj.transform.localPosition = Systems.ObsPos.GetObstaclePosition (data.Row, data.Col, typeData.Width, typeData.Height);

			// A vertical effect sits at the middle row of the obstacle's column, and a horizontal
			// one at column 0 of its row. Both are 1×1 cell positions.
			Vector3 posEffV = Systems.ObsPos.GetObstaclePosition (m_TotalRow/2, data.Col, 1, 1);
			Vector3 posEffH = Systems.ObsPos.GetObstaclePosition (data.Row, 0, 1, 1);

			if (hpObj != null) {
				var hpRect = hpObj.GetComponent<RectTransform> ();
				// The HP label is placed over the obstacle's first child, so prefabs with hit
				// points need that child.
				var obsHpRect = obj.transform.GetChild (0);
				hpRect.SetParent (m_ParentHP);
				SetRectTransformPosition (hpRect, obsHpRect.position, m_Camera);
			}

			if (laserV != null) {
				laserV.SetActive (false);
				laserV.transform.SetParent (m_ParentObj);
				laserV.transform.localPosition = posEffV;
			}

			if (laserH != null) {
				laserH.SetActive (false);
				laserH.transform.SetParent (m_ParentObj);
				laserH.transform.localPosition = posEffH;
			}

			if (exploseA != null) {
				exploseA.SetActive (false);
				exploseA.transform.SetParent (m_ParentObj);
				exploseA.transform.localPosition = obj.transform.localPosition;
			}

			Systems.IdleEffect.UpdatePosition (obj.GetInstanceID (), obj.transform.position);
		}

		/// <summary>
		/// Scale that stretches a sprite over `width × height` cells, including the gaps between
		/// them. For example, 2 cells of size 1 with a space of 0.1 give 2.1 units; on a 1-unit
		/// sprite, that is a scale of 2.1.
		/// </summary>
		private Vector3 GetScaleSpriteFit (Sprite sprite, Vector2 gridSize, int width, int height, float space) {
			float sclWidth = width * gridSize.x + (width - 1) * space * gridSize.x;
			float sclHeight = height * gridSize.y + (height - 1) * space * gridSize.y;
			float newPartW = sclWidth / sprite.bounds.size.x;
			float newPartH = sclHeight / sprite.bounds.size.y;
			return new Vector3 (newPartW, newPartH, 1);
		}

		/// <summary>
		/// Converts a world point to a screen point with `Camera.main`, then into the local space
		/// of the rect's parent using the given camera. It also resets the scale to one.
		/// </summary>
		private void SetRectTransformPosition (RectTransform rectT, Vector3 worldPos, Camera camera)
		{
			Vector3 screenPoint = Camera.main.WorldToScreenPoint (worldPos);
			Vector2 pos;
			RectTransformUtility.ScreenPointToLocalPointInRectangle ((RectTransform) rectT.parent, screenPoint, camera, out pos);

			rectT.anchoredPosition = pos;
			rectT.localScale = new Vector3 (1f, 1f, 1f);

		}

		/// <summary>
		/// Returns null, with an error log, for an unknown ID; callers such as `SpawnObstacle` go
		/// on to use the result.
		/// </summary>
		private ObstacleTypeData GetObstacleTypeData (int typeID)
		{
			if (m_ObstacleTypes.ContainsKey (typeID)) {
				return m_ObstacleTypes [typeID];
			}
			Debug.LogError ("No Obstacle has ID: " + typeID);
			return null;
		}

		private void ClearOldObstacle () {
			Systems.Disable.ClearAllObstacle ();
		}

		/// <summary>
		/// Disables every obstacle whose laser, add-ball or direction-change component reports
		/// activation. An add-ball gets the next start position before it is disabled.
		/// </summary>
		private void UpdateObstacleEndTurn () {
			foreach (var objId in Components.MapObstacle.GetArrayObjID ()) {
				if (Components.MapLaser.IsContain (objId)) {
					var laser = Components.MapLaser.Get (objId);
					if (laser.IsActivated) {
						Components.MapObstacleGroup.Get (objId).DisableObstacle (objId);
					}
				}

				if (Components.MapAddBall.IsContain (objId)) {
					var addball = Components.MapAddBall.Get (objId);
					if (addball.IsActivated) {
						addball.NextStartPos = m_NextStartPos;
						Components.MapObstacleGroup.Get (objId).DisableObstacle (objId);
					}
				}

				if (Components.MapChangeDirection.IsContain (objId)) {
					var changeDirct = Components.MapChangeDirection.Get (objId);
					if (changeDirct.IsActivated) {
						Components.MapObstacleGroup.Get (objId).DisableObstacle (objId);
					}
				}
			}

		}

		/// <summary>
		/// Moves each live obstacle down one row with a tween and flags two outcomes. An obstacle
		/// with hit points that reaches row 1 raises a warning; one that reaches row 0 or below
		/// means the game is lost. Obstacles without hit points that reach row 0 are disabled.
		/// </summary>
		private void MoveAllObstacleDown ()
		{
			bool loseGame = false;
			bool isLaunch = false;
			ObstacleComponent obsComp;
			int[] listObstacle = Components.MapObstacle.GetArrayObjID ();
			for (int i = 0; i < listObstacle.Length; i++) {
				int objId = listObstacle [i];
				bool disable = Components.MapIsDisable.Get (objId).Value;
				if (disable) {
					continue;
				}

				obsComp = Components.MapObstacle.Get (objId);
				obsComp.Row--;
				
				// A warning is raised only when the game is not also lost, as checked at the end.
				if (obsComp.Row == 1 && Components.MapHitPoint.IsContain (objId)) {
					isLaunch = true;
				}

				if (obsComp.Row <= 0) {
					if (Components.MapHitPoint.IsContain (objId)) {
						loseGame = true;
					}
					else {
						var obsGr = Components.MapObstacleGroup.Get (objId);
						obsGr.DisableObstacle (objId);
					}
				}
				
				var objTrans = Components.MapTransform.Get (objId).Value;
				var newPos = Systems.ObsPos.GetObstaclePosition (obsComp.Row, obsComp.Col, obsComp.Width, obsComp.Height);
				var tween = objTrans.DOLocalMove (newPos, m_MoveDownEffect.Time, false).SetEase (m_MoveDownEffect.EaseType);
				Systems.Tweens.SetTween (objId, tween);

				if (Components.MapHitPoint.IsContain (objId)) {
					var objHpRect = Components.MapText.Get (objId).Rect;
					var obsHpRect = objTrans.GetChild (0);
					// Shifts the label's current world position by the obstacle's move, giving the
					// point where the label should end up once the tween finishes.
					var worldPos = newPos - objTrans.position + obsHpRect.transform.position;
					var hpTween = TweenRectTransformPosition (objHpRect, worldPos, m_Camera);
					Systems.Tweens.SetTween (objHpRect.GetInstanceID (), hpTween);
				}

				if (Components.MapLaser.IsContain (objId)) {
					var laser = Components.MapLaser.Get (objId);
					var typeLaser = laser.Type;
					if (typeLaser == LaserType.Horizontal || typeLaser == LaserType.Both) {
						// Horizontal laser effects follow their row at once, without a tween;
						// vertical ones keep the middle-row position set at spawn.
						laser.TransH.localPosition = Systems.ObsPos.GetObstaclePosition (obsComp.Row, 0, 1, 1);
					}
				}
			}

			// The level table is rebuilt from scratch after every row change, so it only holds
			// live obstacles at their new rows.
			Components.LevelTable.SetEmptyAll ();
			for (int i = 0; i < listObstacle.Length; i++) {
				int objId = listObstacle [i];
				bool disable = Components.MapIsDisable.Get (objId).Value;
				if (disable) {
					continue;
				}
				obsComp = Components.MapObstacle.Get (objId);
				int col = Components.LevelTable.ConvertTrueColumn (obsComp.Col);
				Components.LevelTable.SetObjID (objId, obsComp.Row, col, obsComp.Width, obsComp.Height);
				// Passing `true` fades in obstacles that move from the hidden top row into view.
				CheckObstaclOutside (objId, true);
			}

			m_EventController.RaiseEvent (GameEvent.SKILL_ALERT, this);

			if (loseGame) {
				m_EventController.RaiseEvent (GameEvent.SHOW_CONTINUE, this);
			}

			if (isLaunch && !loseGame) {
				m_EventController.RaiseEvent (GameEvent.SHOW_WARNING, this, null);
			}
		}

		/// <summary>
		/// Rows at `m_TotalRow - 1` or above are treated as outside: the obstacle's active flag
		/// follows `m_IsShowOutsideObstacle`, and its HP text is hidden when that flag is off.
		/// Below that, an inactive obstacle is switched on, its HP text is shown, and it fades in
		/// if asked.
		/// </summary>
		private void CheckObstaclOutside (int objID, bool isTweenFade = false) {
			int row = Components.MapObstacle.Get (objID).Row;
			if (row >= m_TotalRow - 1) {
				Components.MapIsActive.Get (objID).Value = m_IsShowOutsideObstacle;
				if (!m_IsShowOutsideObstacle && Components.MapHitPoint.IsContain (objID)) {
					Systems.HitPoint.DisableText (objID);
				}
			}
			else {
				IsActiveComponent isActive = Components.MapIsActive.Get (objID);
				if (!isActive.Value) {
					Components.MapIsActive.Get (objID).Value = true;
					if (Components.MapHitPoint.IsContain (objID)) {
						Systems.HitPoint.EnableText (objID);
					}

					if (isTweenFade) {
						Systems.Tweens.TweenFadeIn (objID, m_MoveDownEffect.Time, m_MoveDownEffect.EaseType);
					}
				}
			}
		}

		/// <summary>
		/// Destroys the object and HP label of every disabled obstacle, then removes all its
		/// components by ID.
		/// </summary>
		private void ClearDisableObstacle ()
		{
			var arrayObj = Components.MapObstacle.GetArrayObjID ();
			foreach (var item in arrayObj) {
				if (Components.MapIsDisable.Get (item).Value) {
					Transform objTrans = Components.MapTransform.Get (item).Value;
					PrefabHelper.Destroy (objTrans.gameObject);

					if (Components.MapHitPoint.IsContain (item)) {
						RectTransform objRet = Components.MapText.Get (item).Rect;
						PrefabHelper.Destroy (objRet.gameObject);
					}

					Components.Remove (item);
				}
			}
		}

		/// <summary>
		/// Builds one row: column slot 0 gets an add-ball, and on waves 3, 6, 9 and so on, slot 1
		/// gets a bonus. Normal obstacles then fill from `minCol` to a random `maxCol`, and the
		/// slots are shuffled. For example, with 7 columns and no bonus, `Range(3, 6)` gives 3 to
		/// 5, filling slots 1 to 5 and leaving the rest at 0.
		/// </summary>
		private void SpawnNewRow(int waveIndex)
		{
			m_NewRowObsArr = new int [m_TotalColumn];

			m_NewRowObsArr [0] = SpawnAddBall ();
			int minCol = 1;

			if (waveIndex > 1 && waveIndex % 3 == 0) {
				m_NewRowObsArr [1] = SpawnBonus ();
				minCol = 2;
			}

			int maxCol = UnityEngine.Random.Range (3, m_TotalColumn - minCol);
			for (int i = minCol; i <= maxCol; i++) {
				m_NewRowObsArr [i] = SpawnNormalObs ();
			}

			m_NewRowObsArr = ShuffleArray (m_NewRowObsArr);

			// Every filled slot gets its column, position, effect positions and HP set (HP is the
			// wave plus one). Empty slots are marked in the level table at the spawn row.
			for (int i = 0; i < m_NewRowObsArr.Length; i++) {
				if (m_NewRowObsArr [i] != 0) {
					int objId = m_NewRowObsArr [i];
					var obsComp = Components.MapObstacle.Get (objId);
					
					int normalColumn = Components.LevelTable.ConvertNormalColumn (i);
					obsComp.Col = normalColumn;

					Transform objTrans = Components.MapTransform.Get (objId).Value;
					var newPos = Systems.ObsPos.GetObstaclePosition (obsComp.Row, obsComp.Col, obsComp.Width, obsComp.Height);
					objTrans.localPosition = newPos;

					if (Components.MapHitPoint.IsContain (objId)) {
						var objHpRect = Components.MapText.Get (objId).Rect;
						var obsHpRect = objTrans.GetChild (0);
						SetRectTransformPosition (objHpRect, obsHpRect.position, m_Camera);
					}

					if (Components.MapLaser.IsContain (objId)) {
						var laser = Components.MapLaser.Get (objId);
						var typeLaser = laser.Type;
						if (typeLaser == LaserType.Horizontal || typeLaser == LaserType.Both) {
							laser.TransH.localPosition = Systems.ObsPos.GetObstaclePosition (obsComp.Row, 0, 1, 1);
						}
						if (typeLaser == LaserType.Vertical || typeLaser == LaserType.Both) {
							laser.TransV.localPosition = Systems.ObsPos.GetObstaclePosition (m_TotalRow/2, obsComp.Col, 1, 1);
						}
					}

					if (Components.MapAddBall.IsContain (objId)) {
						var addBallComp = Components.MapAddBall.Get (objId);
						// The add-ball's target is set again here because the shuffle moved it
						// from the column 0 used at spawn time.
						addBallComp.DesPos = new Vector3 (objTrans.position.x, m_GamePlayData.StartPosY);
					}

					if (Components.MapHitPoint.IsContain (objId)) {
						Systems.HitPoint.SetHP (objId, waveIndex + 1);
					}

					Components.LevelTable.SetObjID (objId, obsComp.Row, i, obsComp.Width, obsComp.Height);
					Systems.Tweens.TweenFadeIn (objId, m_MoveDownEffect.Time, m_MoveDownEffect.EaseType);
				}
				else {
					Components.LevelTable.SetNoObj (m_TotalRow - 2, i, 1, 1);
				}
			}
		}

		/// <summary>
		/// Swaps each element with a random element strictly after it (the upper bound of
		/// `Random.Range` for ints is exclusive). The shuffle works in place and returns the same
		/// array.
		/// </summary>
		private int[] ShuffleArray (int[] originArray) {
			for (int i = 0; i < originArray.Length - 1; i++) {
				int randIndex = UnityEngine.Random.Range (i + 1, originArray.Length);
				int oldValue = originArray [i];
				originArray [i] = originArray [randIndex];
				originArray [randIndex] = oldValue;
			}
			return originArray;
		}

		private int SpawnAddBall () {
			int typeId = 400;
			return SpawnObsById (typeId);
		}

		private int SpawnBonus ()
		{
			int randIndex = UnityEngine.Random.Range (0, m_IdBonusArr.Length);
			int typeId = m_IdBonusArr [randIndex];
			return SpawnObsById (typeId);
		}

		private int SpawnNormalObs ()
		{
			int randIndex = UnityEngine.Random.Range (0, m_IdNormalObs.Length);
			int typeId = m_IdNormalObs [randIndex];
			return SpawnObsById (typeId);
		}

		private int SpawnObsById (int typeId) {
			ObstacleData data = new ObstacleData ();
			data.TypeID = typeId;
			data.Row = m_TotalRow - 2;
			data.Col = 0;
			ObstacleTypeData typeData = GetObstacleTypeData (typeId);
			return SpawnObstacle (data, typeData);
		}

		/// <summary>
		/// Creates the object, sizes it to its cells, registers its components, and assigns groups
		/// by type ID range. It then registers the obstacle in the level table, updates visibility
		/// and positions its attachments. The returned instance ID is the key into every component
		/// map.
		/// </summary>
		private int SpawnObstacle (ObstacleData data, ObstacleTypeData typeData) {
			GameObject obj = Instantiate (typeData.Prefab);
			var sprRender = obj.GetComponent<SpriteRenderer> ();
			var sprite = sprRender.sprite;
			
			// Simple sprites are scaled to fit their cells. Other draw modes use a fixed 0.4 scale
			// and set collider, sprite and shadow sizes divided by 0.4. For example, a 2-unit fit
			// becomes a size of 5, which is 2 world units at scale 0.4.
			if (sprRender.drawMode == SpriteDrawMode.Simple) {
				float angle = obj.transform.eulerAngles.z;
				obj.transform.localScale = TransformHelper.GetScaleSpriteFit (sprite, m_GridSize, typeData.Width, typeData.Height, m_Space, angle);
			} else {
				float scl = 0.4f;
				obj.transform.localScale = Vector3.one * scl;
				var col = obj.GetComponent <BoxCollider2D> ();
				var size = TransformHelper.GetSizeGridsFit (m_GridSize, typeData.Width, typeData.Height, m_Space);
				col.size = size * (1f/scl);
				sprRender.size = size * (1f/scl);

				if (typeData.Shadow.IsContain) {
					var shadowRdr = obj.transform.GetChild (1).GetComponent<SpriteRenderer>();
					shadowRdr.size = size * (1f/scl);
				}
			}
			
			int id = obj.GetInstanceID ();
			m_DictData [id] = data;

			GameObject hpObj = null;
			GameObject laserV = null;
			GameObject laserH = null;
			GameObject exploseA = null;

			// `gr` starts as the normal group; laser or explosion types may replace it, and the ID
			// ranges below may replace it again.
			IObstacleGroup gr = Groups.ObstacleNormal;
			

			Components.MapIsDisable.Add (id, new IsDisableComponent(false));
			Components.MapObstacle.Add (id, new ObstacleComponent(data.Row, data.Col, typeData.Width, typeData.Height));
			Components.MapTransform.Add (id, new TransformComponent(obj.transform));
			Components.MapIsActive.Add (id, new IsActiveComponent(obj, true));
			Components.MapListRenders.Add (id, new ListRendererComponent (obj));
			if (typeData.HitPoint.IsContain) {
				hpObj = PrefabHelper.Clone (typeData.HitPoint.HpPrefab);
				Components.MapHitPoint.Add (id, new HitPointComponent (data.HitPoint, typeData.HitPoint.SpriteHp, sprRender));
				Components.MapText.Add (id, new UITextComponent(hpObj));
			}
			if (typeData.Shadow.IsContain) {
				var shadowRdr = obj.transform.GetChild (1).GetComponent<SpriteRenderer>();
				Components.MapShadow.Add (id, new ShadowComponent (shadowRdr, Color.white));
			}
			if (typeData.Laser.IsContain) {
				var type = typeData.Laser.Type;
				if (type == LaserType.Vertical) {
					gr = Groups.ObstacleLaserV;

					laserV = PrefabHelper.CloneTransform (m_LaserEffectConfig.LaserV);
				}
				else if (type == LaserType.Horizontal) {
					gr = Groups.ObstacleLaserH;
					
					laserH = PrefabHelper.CloneTransform (m_LaserEffectConfig.LaserH);
				}
				else {
					gr = Groups.ObstacleLaserVH;

					laserV = PrefabHelper.CloneTransform (m_LaserEffectConfig.LaserV);
					laserH = PrefabHelper.CloneTransform (m_LaserEffectConfig.LaserH);
				}

				Components.MapLaser.Add (id, new LaserComponent(laserV, laserH, type, typeData.Laser.IsRaiseHP));
				Components.MapLaser.Get (id).Scale = obj.transform.localScale;
			}
			if (typeData.Explose.IsContain) {
				var type = typeData.Explose.Type;
				if (type == LaserType.Vertical) {
					gr = Groups.ObstacleExploseV;

					laserV = PrefabHelper.CloneTransform (typeData.Explose.PrefabLine);
				}
				else if (type == LaserType.Horizontal) {
					gr = Groups.ObstacleExploseH;
					
					laserH = PrefabHelper.CloneTransform (typeData.Explose.PrefabLine);
				}
				else if (type == LaserType.Both) {
					gr = Groups.ObstacleExploseVH;

					laserV = PrefabHelper.CloneTransform (typeData.Explose.PrefabLine);
					laserH = PrefabHelper.CloneTransform (typeData.Explose.PrefabLine);
				}
				else {
					gr = Groups.ObstacleExploseA;

					exploseA = PrefabHelper.Clone (typeData.Explose.PrefabArea);
				}
				
				Components.MapExplose.Add (id, new ExploseComponent(laserV, laserH, exploseA, type));
				Components.MapExplose.Get (id).Scale = obj.transform.localScale;
			}
			if (typeData.Rotate.IsContain) {
				var rotateData = typeData.Rotate;
				Components.MapRotate.Add (id, new RotateComponent (obj, rotateData.IsClockwise, rotateData.Speed));
			}
			if (typeData.StaticObstacle.IsContain) {
				Components.MapStaticObs.Add (id, new StaticObsComponent (typeData.StaticObstacle.IsGoThrough));
			}
			if (typeData.AddBall.IsContain) {
				var ballInMap = PrefabHelper.Clone (typeData.AddBall.BallPrefab);
				var desPos = Vector3.zero;
				desPos.x = Systems.ObsPos.GetObstaclePosition (data.Row, data.Col, 1, 1).x;
				desPos.y = m_GamePlayData.StartPosY;
				Components.MapAddBall.Add (id, new AddBallComponent (obj, ballInMap, desPos));
			}

			if (typeData.ChangeDirect.IsContain) {
				// Angles from the type data are converted from degrees to radians and stored as
				// cosines. For example, 60° gives 0.5.
				var minCosineAngle = Mathf.Cos(typeData.ChangeDirect.AngleMin * 2f * Mathf.PI / 360f);
				var maxCosineAngle = Mathf.Cos(typeData.ChangeDirect.AngleMax * 2f * Mathf.PI / 360f);
				var change = new ChangeDirectionComponent (typeData.ChangeDirect.AngleY, minCosineAngle, maxCosineAngle);
				Components.MapChangeDirection.Add (id, change);
			}

			if (typeData.Sound.IsContain) {
				var sndComp = new SoundComponent (typeData.Sound.Audio);
				Components.MapSound.Add (id, sndComp);
			}
			
			// Type IDs pick the extra group an obstacle joins. IDs 100 to 199 and 200 to 299 keep
			// the `gr` set by the laser and explosion blocks; the other ranges override it. For
			// example, ID 400 falls in the under-500 branch and joins `AddBallEffect`.
			if (typeData.Id < 100) {
				gr = Groups.ObstacleNormal;
				
				var hitEffGroup = Groups.ObstacleHitEffect;
				Components.MapObstacleGroup.Add (id, new ObstacleGroupComponent (new IObstacleGroup[]{
					gr,
					hitEffGroup
				}));

				hitEffGroup.OnNewObstacle (id);
			}
			else if (typeData.Id < 200) {
				var laserGroup = Groups.LaserEffect;
				Components.MapObstacleGroup.Add (id, new ObstacleGroupComponent (new IObstacleGroup[]{
					gr,
					laserGroup
				}));

				laserGroup.OnNewObstacle (id);
			}
			else if (typeData.Id < 300) {
				var exploseGroup = Groups.ExploseEffect;
				var hitEffGroup = Groups.ObstacleHitEffect;
				Components.MapObstacleGroup.Add (id, new ObstacleGroupComponent (new IObstacleGroup[]{
					gr,
					hitEffGroup,
					exploseGroup
				}));

				exploseGroup.OnNewObstacle (id);
				hitEffGroup.OnNewObstacle (id);
			}
			else if (typeData.Id < 400) {
				gr = Groups.ObstacleGeneric;
				
				var hitEffGroup = Groups.ObstacleHitEffect;
				Components.MapObstacleGroup.Add (id, new ObstacleGroupComponent (new IObstacleGroup[]{
					gr,
					hitEffGroup
				}));

				hitEffGroup.OnNewObstacle (id);
			}
			else if (typeData.Id < 500) {
				gr = Groups.ObstacleGeneric;
				
				var addBallGroup = Groups.AddBallEffect;
				Components.MapObstacleGroup.Add (id, new ObstacleGroupComponent (new IObstacleGroup[]{
					gr,
					addBallGroup
				}));

				addBallGroup.OnNewObstacle (id);
			}
			else if (typeData.Id < 600) {
				gr = Groups.ObstacleChangeDirect;

				var hitEffGroup = Groups.ObstacleHitEffect;
				Components.MapObstacleGroup.Add (id, new ObstacleGroupComponent (new IObstacleGroup[]{
					gr,
					hitEffGroup
				}));
			}
			else if (typeData.Id < 700) {
				gr = Groups.ObstacleGeneric;

				Components.MapObstacleGroup.Add (id, new ObstacleGroupComponent (new IObstacleGroup[]{
					gr,
				}));
			}
			else if (typeData.Id < 800) {
				gr = Groups.ObstacleNormal;
				
				var hitEffGroup = Groups.ObstacleHitEffect;
				Components.MapObstacleGroup.Add (id, new ObstacleGroupComponent (new IObstacleGroup[]{
					gr,
					hitEffGroup,
				}));
				hitEffGroup.OnNewObstacle (id);
			}

			// The obstacle is first registered at spawn column 0. `SpawnNewRow` registers it again
			// at its shuffled slot.
			int trueColumn = Components.LevelTable.ConvertTrueColumn (data.Col);
			Components.LevelTable.SetObjID (id, data.Row, trueColumn, typeData.Width, typeData.Height);
			gr.OnNewObstacle (id);
			

			// Runs after the components exist, because it reads the obstacle and active maps for
			// this ID.
			CheckObstaclOutside (id);

			UpdateObstacle (obj, hpObj, laserV, laserH, exploseA, data.Row, data.Col);

			var mapGrSize = TransformHelper.GetSizeGridsFit (m_GridSize, typeData.Width, typeData.Height,m_Space);
			Systems.IdleEffect.UpdateSize (id, mapGrSize);
			
			return id;
		}

		/// <summary>
		/// Destroys every live obstacle with hit points in rows 0 to 2 by dealing `Int32.MaxValue`
		/// damage, disables it, and plays all continue effects.
		/// </summary>
		private void ContinueAfterLose ()
		{
			foreach (var objID in Components.MapHitPoint.GetArrayObjID ()) {
				bool isDisable = Components.MapIsDisable.Get (objID).Value;
				if (isDisable) { // Obstacle is disable
					continue;
				}

				ObstacleComponent obsComp = Components.MapObstacle.Get (objID);
				bool isInDangerGate = obsComp.Row >= 0 && obsComp.Row < 3;
				if (isInDangerGate) { // Obstacle is in warning layer
					Systems.HitPoint.TakeDamage (objID, Int32.MaxValue, true);
					Components.MapObstacleGroup.Get (objID).DisableObstacle (objID);
				}
			}

			for (int i = 0; i < m_ContinueEffects.Length; i++) {
				m_ContinueEffects [i].gameObject.SetActive (true);
				m_ContinueEffects [i].Play ();
			}
		}

		/// <summary>
		/// Same screen-space conversion as `SetRectTransformPosition`, but tweens the anchored
		/// position over the move-down time. The caller stores the returned tween.
		/// </summary>
		private Tweener TweenRectTransformPosition (RectTransform rectT, Vector3 worldPos, Camera camera)
		{
			Vector3 screenPoint = Camera.main.WorldToScreenPoint (worldPos);
			Vector2 pos;
			RectTransformUtility.ScreenPointToLocalPointInRectangle ((RectTransform) rectT.parent, screenPoint, camera, out pos);

			Tweener tween = rectT.DOAnchorPos (pos, m_MoveDownEffect.Time, false).SetEase (m_MoveDownEffect.EaseType);

			rectT.localScale = new Vector3 (1f, 1f, 1f);
			return tween;
		}

		/// <summary>
		/// Raises `TEST_NEXT_TURN` after the wait, with the last start position received.
		/// </summary>
		private IEnumerator IE_DelayNextTurn (float timeDelay)
		{
			yield return new WaitForSeconds (timeDelay);

			m_EventController.RaiseEvent (GameEvent.TEST_NEXT_TURN, this, (Vector3) m_NextStartPos);
		}

		/// <summary>
		/// Snaps each live obstacle, its HP label, and any horizontal laser or explosion line to
		/// the positions for its current row and column, with no tween. An area explosion is placed
		/// on the obstacle itself.
		/// </summary>
		private void ResetObsPosAfterClickContinue ()
		{
			var listObstacle = Components.MapObstacle.GetArrayObjID ();
			for (int i = 0; i < listObstacle.Length; i++) {
				int objId = listObstacle [i];
				bool disable = Components.MapIsDisable.Get (objId).Value;
				if (disable) {
					continue;
				}
				var obsComp = Components.MapObstacle.Get (objId);
				
				var objTrans = Components.MapTransform.Get (objId).Value;
				var newPos = Systems.ObsPos.GetObstaclePosition (obsComp.Row, obsComp.Col, obsComp.Width, obsComp.Height);
				objTrans.position = newPos;

				if (Components.MapHitPoint.IsContain (objId)) {
					var objHpRect = Components.MapText.Get (objId).Rect;
					var obsHpRect = objTrans.GetChild (0);
					var worldPos = newPos - objTrans.position + obsHpRect.transform.position;
					SetRectTransformPosition (objHpRect, worldPos, m_Camera);
				}
				
				if (Components.MapLaser.IsContain (objId)) {
					var laser = Components.MapLaser.Get (objId);
					var typeLaser = laser.Type;
					if (typeLaser == LaserType.Horizontal || typeLaser == LaserType.Both) {
						laser.TransH.localPosition = Systems.ObsPos.GetObstaclePosition (obsComp.Row, 0, 1, 1);
					}
				}

				if (Components.MapExplose.IsContain (objId)) {
					var explose = Components.MapExplose.Get (objId);
					var typeExplose = explose.Type;
					if (typeExplose == LaserType.Horizontal || typeExplose == LaserType.Both) {
						explose.TransH.localPosition = Systems.ObsPos.GetObstaclePosition (obsComp.Row, 0, 1, 1);
					}
					else if (typeExplose == LaserType.Around) {
						explose.TransA.localPosition = newPos;
					}
				}
			}
		}
	}
}
