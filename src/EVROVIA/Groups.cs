namespace EVROVIA
{
	using System.Collections.Generic;
	using UnityEngine;
	using DG.Tweening;

	/// <summary>
	/// The obstacle groups. ClassicController gives each obstacle a main group (what a hit does to
	/// it) followed by effect groups (what is shown), paired by the type ID range.
	/// </summary>
	public static class Groups
	{
		/// <summary>
		/// The balls' data, whose skill flags set a ball's damage. ObstacleController hands it
		/// over with each ball contact.
		/// </summary>
		public static BallData BallData;

		public static IObstacleGroup ObstacleNormal = new ObstacleGroup();
		public static IObstacleGroup ObstacleGeneric = new ObstacleGroup();
		public static IObstacleGroup ObstacleChangeDirect = new ObstacleChangeDirectGroup();
		public static IObstacleGroup ObstacleLaserV = new ObstacleLaserGroup(LaserType.Vertical);
		public static IObstacleGroup ObstacleLaserH = new ObstacleLaserGroup(LaserType.Horizontal);
		public static IObstacleGroup ObstacleLaserVH = new ObstacleLaserGroup(LaserType.Both);
		public static IObstacleGroup ObstacleExploseV = new ObstacleExploseGroup(LaserType.Vertical);
		public static IObstacleGroup ObstacleExploseH = new ObstacleExploseGroup(LaserType.Horizontal);
		public static IObstacleGroup ObstacleExploseVH = new ObstacleExploseGroup(LaserType.Both);
		public static IObstacleGroup ObstacleExploseA = new ObstacleExploseGroup(LaserType.Around);
		public static IObstacleGroup AddBallEffect = new AddBallEffectGroup();
		public static IObstacleGroup ObstacleHitEffect = new HitEffectGroup();
		public static IObstacleGroup LaserEffect = new LaserEffectGroup();
		public static IObstacleGroup ExploseEffect = new ExploseEffectGroup();

		/// <summary>
		/// A ball takes 1 hit point; 2 while the raise-damage skill is on. The one-ball-destroy
		/// ball, which passes through what it touches, breaks it outright.
		/// </summary>
		public static int GetBallDamage()
		{
			if (BallData != null)
			{
				if (BallData.IsOneBallDestroy)
				{
					return int.MaxValue;
				}
				if (BallData.IsActiveRaiseDamage)
				{
					return 2;
				}
			}
			return 1;
		}

		/// <summary>
		/// An obstacle that is still in play.
		/// </summary>
		public static bool IsLive(int objID)
		{
			return Components.MapIsDisable.IsContain(objID) && !Components.MapIsDisable.Get(objID).Value;
		}

		/// <summary>
		/// Empties every grid cell that still holds the obstacle.
		/// </summary>
		public static void FreeCells(int objID)
		{
			var table = Components.LevelTable;
			if (table == null)
			{
				return;
			}

			for (int row = 0; row < table.Rows; row++)
			{
				for (int col = 0; col < table.Cols; col++)
				{
					if (table.IsHasObj(row, col) && table.GetObjID(row, col) == objID)
					{
						table.SetNoObj(row, col, 1, 1);
					}
				}
			}
		}

		/// <summary>
		/// The other live obstacles with hit points that a strike from objID reaches, each once,
		/// in grid order: its rows (Horizontal), its columns (Vertical), both (Both), or the ring
		/// of cells around it (Around).
		/// </summary>
		public static List<int> GetStruckObstacles(int objID, LaserType type)
		{
			var result = new List<int>();
			var table = Components.LevelTable;
			if (table == null || !Components.MapObstacle.IsContain(objID))
			{
				return result;
			}

			var obstacle = Components.MapObstacle.Get(objID);
			int row0 = obstacle.Row;
			int row1 = obstacle.Row + obstacle.Height - 1;
			int col0 = table.ConvertTrueColumn(obstacle.Col);
			int col1 = col0 + obstacle.Width - 1;

			for (int row = 0; row < table.Rows; row++)
			{
				for (int col = 0; col < table.Cols; col++)
				{
					bool inRows = row >= row0 && row <= row1;
					bool inCols = col >= col0 && col <= col1;
					bool isStruck;
					switch (type)
					{
						case LaserType.Horizontal:
							isStruck = inRows;
							break;
						case LaserType.Vertical:
							isStruck = inCols;
							break;
						case LaserType.Both:
							isStruck = inRows || inCols;
							break;
						default:
							isStruck = row >= row0 - 1 && row <= row1 + 1
								&& col >= col0 - 1 && col <= col1 + 1
								&& !(inRows && inCols);
							break;
					}

					if (!isStruck || !table.IsHasObj(row, col))
					{
						continue;
					}

					int targetID = table.GetObjID(row, col);
					if (targetID == objID || result.Contains(targetID))
					{
						continue;
					}

					if (IsLive(targetID) && Components.MapHitPoint.IsContain(targetID)
						&& Components.MapObstacleGroup.IsContain(targetID))
					{
						result.Add(targetID);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Hides the effect object after the given time; the wait is kept as the object's tween.
		/// </summary>
		public static void HideAfter(GameObject obj, float time)
		{
			var sequence = DOTween.Sequence();
			sequence.AppendInterval(time);
			sequence.AppendCallback(() =>
			{
				if (obj != null)
				{
					obj.SetActive(false);
				}
			});
			Systems.Tweens.SetTween(obj.GetInstanceID(), sequence);
		}

		/// <summary>
		/// Shows an effect object, restarts its particles and hides it again after the time.
		/// </summary>
		public static void PlayEffect(GameObject obj, float time)
		{
			if (obj == null)
			{
				return;
			}

			obj.SetActive(true);
			var particle = obj.GetComponent<ParticleSystem>();
			if (particle != null)
			{
				particle.Play();
			}
			HideAfter(obj, time);
		}

		public static void HideEffect(GameObject obj)
		{
			if (obj == null)
			{
				return;
			}

			Systems.Tweens.Kill(obj.GetInstanceID());
			if (obj.activeSelf)
			{
				obj.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Main group of obstacles with or without hit points: a ball hit takes the ball's damage, a
	/// laser or explosion hit takes 1, lightning takes all. At 0 the obstacle is disabled.
	/// </summary>
	public class ObstacleGroup : IObstacleGroup
	{
		public virtual void OnNewObstacle(int obsObjID)
		{
		}

		public virtual void OnObstacleHit(int ballObjID, int obsObjID)
		{
			Damage(ballObjID, obsObjID, Groups.GetBallDamage(), false);
		}

		public virtual void OnLaserHit(int ballObjID, int obsObjID)
		{
			Damage(ballObjID, obsObjID, 1, false);
		}

		public virtual void OnExploseHit(int ballObjID, int obsObjID)
		{
			Damage(ballObjID, obsObjID, 1, false);
		}

		public virtual void OnLightningHit(int obsObjID)
		{
			Damage(0, obsObjID, int.MaxValue, true);
		}

		/// <summary>
		/// Takes the obstacle out of play: hidden, its label hidden, its grid cells freed.
		/// </summary>
		public virtual void DisableObstacle(int obsObjID)
		{
			if (!Groups.IsLive(obsObjID))
			{
				return;
			}

			Components.MapIsDisable.Get(obsObjID).Value = true;
			if (Components.MapIsActive.IsContain(obsObjID))
			{
				Components.MapIsActive.Get(obsObjID).Value = false;
			}
			Systems.HitPoint.DisableText(obsObjID);
			Groups.FreeCells(obsObjID);
		}

		public virtual void OnAntiLaserHit(int obsObjID)
		{
		}

		protected void Damage(int ballObjID, int obsObjID, int damage, bool isForce)
		{
			if (!Groups.IsLive(obsObjID) || !Components.MapHitPoint.IsContain(obsObjID))
			{
				return;
			}

			if (Systems.HitPoint.TakeDamage(obsObjID, damage, isForce))
			{
				OnHitPointEmpty(ballObjID, obsObjID);
			}
		}

		protected virtual void OnHitPointEmpty(int ballObjID, int obsObjID)
		{
			DisableObstacle(obsObjID);
		}
	}

	/// <summary>
	/// A hit turns the direction changer on; ClassicController takes it away at the end of the turn.
	/// </summary>
	public class ObstacleChangeDirectGroup : ObstacleGroup
	{
		public override void OnObstacleHit(int ballObjID, int obsObjID)
		{
			if (Groups.IsLive(obsObjID) && Components.MapChangeDirection.IsContain(obsObjID))
			{
				Components.MapChangeDirection.Get(obsObjID).IsActivated = true;
			}
			base.OnObstacleHit(ballObjID, obsObjID);
		}
	}

	/// <summary>
	/// A laser takes no damage. Each ball passing it turns it on and strikes every other obstacle
	/// with hit points in its rows, columns or both for 1.
	/// </summary>
	public class ObstacleLaserGroup : ObstacleGroup
	{
		readonly LaserType m_Type;

		public ObstacleLaserGroup(LaserType type)
		{
			m_Type = type;
		}

		public override void OnObstacleHit(int ballObjID, int obsObjID)
		{
			if (!Groups.IsLive(obsObjID))
			{
				return;
			}

			if (Components.MapLaser.IsContain(obsObjID))
			{
				Components.MapLaser.Get(obsObjID).IsActivated = true;
			}

			foreach (var targetID in Groups.GetStruckObstacles(obsObjID, m_Type))
			{
				if (Groups.IsLive(targetID))
				{
					Components.MapObstacleGroup.Get(targetID).OnLaserHit(ballObjID, targetID);
				}
			}
		}
	}

	/// <summary>
	/// An explosive obstacle has hit points. When they run out, however it was hit, it is disabled
	/// and strikes the obstacles with hit points in its rows, columns, both, or the cells around it
	/// for 1 each, which can set off further explosives.
	/// </summary>
	public class ObstacleExploseGroup : ObstacleGroup
	{
		readonly LaserType m_Type;

		public ObstacleExploseGroup(LaserType type)
		{
			m_Type = type;
		}

		protected override void OnHitPointEmpty(int ballObjID, int obsObjID)
		{
			// Disabled first, so a chain of explosions never strikes this one again.
			DisableObstacle(obsObjID);

			foreach (var targetID in Groups.GetStruckObstacles(obsObjID, m_Type))
			{
				if (Groups.IsLive(targetID))
				{
					Components.MapObstacleGroup.Get(targetID).OnExploseHit(ballObjID, targetID);
				}
			}
		}
	}

	/// <summary>
	/// An add-ball item: the first ball to touch it collects it. The item hides and its ball flies
	/// to DesPos on the launch row; when ClassicController disables it at the end of the turn, that
	/// ball joins the others at NextStartPos and hides.
	/// </summary>
	public class AddBallEffectGroup : IObstacleGroup
	{
		const float MOVE_TIME = 0.4f;

		public void OnNewObstacle(int obsObjID)
		{
		}

		public void OnObstacleHit(int ballObjID, int obsObjID)
		{
			if (!Components.MapAddBall.IsContain(obsObjID) || !Groups.IsLive(obsObjID))
			{
				return;
			}

			var addBall = Components.MapAddBall.Get(obsObjID);
			if (addBall.IsActivated)
			{
				return;
			}

			addBall.IsActivated = true;
			Components.MapIsActive.Get(obsObjID).Value = false;

			var clone = addBall.CloneObj;
			if (clone == null)
			{
				return;
			}

			clone.transform.position = Components.MapTransform.Get(obsObjID).Value.position;
			clone.SetActive(true);
			Move(addBall, addBall.DesPos, false);
		}

		public void OnLaserHit(int ballObjID, int obsObjID)
		{
		}

		public void OnExploseHit(int ballObjID, int obsObjID)
		{
		}

		public void OnLightningHit(int obsObjID)
		{
		}

		public void DisableObstacle(int obsObjID)
		{
			if (!Components.MapAddBall.IsContain(obsObjID))
			{
				return;
			}

			var addBall = Components.MapAddBall.Get(obsObjID);
			var clone = addBall.CloneObj;
			if (clone == null)
			{
				return;
			}

			if (addBall.IsActivated && clone.activeSelf)
			{
				Move(addBall, addBall.NextStartPos, true);
			}
			else
			{
				Groups.HideEffect(clone);
			}
		}

		public void OnAntiLaserHit(int obsObjID)
		{
		}

		void Move(AddBallComponent addBall, Vector3 target, bool isHideAtEnd)
		{
			var clone = addBall.CloneObj;
			if (addBall.CurrentTween != null && addBall.CurrentTween.IsActive())
			{
				addBall.CurrentTween.Kill();
			}

			var tween = clone.transform.DOMove(target, MOVE_TIME);
			if (isHideAtEnd)
			{
				tween.OnComplete(() =>
				{
					if (clone != null)
					{
						clone.SetActive(false);
					}
				});
			}
			addBall.CurrentTween = tween;
			Systems.Tweens.SetTween(clone.GetInstanceID(), tween);
		}
	}

	/// <summary>
	/// Plays the configured hit effect at an obstacle each time it is hit. Effect objects are
	/// cloned as needed and reused once hidden.
	/// </summary>
	public class HitEffectGroup : IObstacleGroup
	{
		ObsHitEffectConfig m_Config;
		readonly List<GameObject> m_Pool = new List<GameObject>();

		public void SetConfig(ObsHitEffectConfig config)
		{
			m_Config = config;
		}

		public void OnNewObstacle(int obsObjID)
		{
		}

		public void OnObstacleHit(int ballObjID, int obsObjID)
		{
			Play(obsObjID);
		}

		public void OnLaserHit(int ballObjID, int obsObjID)
		{
			Play(obsObjID);
		}

		public void OnExploseHit(int ballObjID, int obsObjID)
		{
			Play(obsObjID);
		}

		public void OnLightningHit(int obsObjID)
		{
			Play(obsObjID);
		}

		public void DisableObstacle(int obsObjID)
		{
		}

		public void OnAntiLaserHit(int obsObjID)
		{
		}

		void Play(int obsObjID)
		{
			if (m_Config == null || m_Config.HitEffect == null || !Components.MapTransform.IsContain(obsObjID))
			{
				return;
			}

			GameObject effect = null;
			m_Pool.RemoveAll(item => item == null);
			for (int i = 0; i < m_Pool.Count; i++)
			{
				if (!m_Pool[i].activeSelf)
				{
					effect = m_Pool[i];
					break;
				}
			}

			if (effect == null)
			{
				effect = PrefabHelper.Clone(m_Config.HitEffect);
				m_Pool.Add(effect);
			}

			effect.transform.position = Components.MapTransform.Get(obsObjID).Value.position;
			Groups.PlayEffect(effect, m_Config.EffectTime);
		}
	}

	/// <summary>
	/// Flashes a laser's beams (ObjV, ObjH) each time a ball passes it, and hides them when the
	/// laser is disabled.
	/// </summary>
	public class LaserEffectGroup : IObstacleGroup
	{
		LaserEffectConfig m_Config;

		public void SetConfig(LaserEffectConfig config)
		{
			m_Config = config;
		}

		public void OnNewObstacle(int obsObjID)
		{
		}

		public void OnObstacleHit(int ballObjID, int obsObjID)
		{
			if (!Components.MapLaser.IsContain(obsObjID) || !Groups.IsLive(obsObjID))
			{
				return;
			}

			var laser = Components.MapLaser.Get(obsObjID);
			Groups.PlayEffect(laser.ObjV, m_Config.EffectTime);
			Groups.PlayEffect(laser.ObjH, m_Config.EffectTime);
		}

		public void OnLaserHit(int ballObjID, int obsObjID)
		{
		}

		public void OnExploseHit(int ballObjID, int obsObjID)
		{
		}

		public void OnLightningHit(int obsObjID)
		{
		}

		public void DisableObstacle(int obsObjID)
		{
			if (!Components.MapLaser.IsContain(obsObjID))
			{
				return;
			}

			var laser = Components.MapLaser.Get(obsObjID);
			Groups.HideEffect(laser.ObjV);
			Groups.HideEffect(laser.ObjH);
		}

		public void OnAntiLaserHit(int obsObjID)
		{
		}
	}

	/// <summary>
	/// Shows an explosive's line or area objects when it explodes: the hit that left it disabled.
	/// An explosive disabled any other way (end of turn, continue) does not show them.
	/// </summary>
	public class ExploseEffectGroup : IObstacleGroup
	{
		LaserEffectConfig m_Config;
		readonly HashSet<int> m_Armed = new HashSet<int>();

		public void SetConfig(LaserEffectConfig config)
		{
			m_Config = config;
		}

		public void OnNewObstacle(int obsObjID)
		{
			m_Armed.Add(obsObjID);
		}

		public void OnObstacleHit(int ballObjID, int obsObjID)
		{
			CheckExplode(obsObjID);
		}

		public void OnLaserHit(int ballObjID, int obsObjID)
		{
			CheckExplode(obsObjID);
		}

		public void OnExploseHit(int ballObjID, int obsObjID)
		{
			CheckExplode(obsObjID);
		}

		public void OnLightningHit(int obsObjID)
		{
			CheckExplode(obsObjID);
		}

		public void DisableObstacle(int obsObjID)
		{
			m_Armed.Remove(obsObjID);
			if (!Components.MapExplose.IsContain(obsObjID))
			{
				return;
			}

			var explose = Components.MapExplose.Get(obsObjID);
			Groups.HideEffect(explose.ObjV);
			Groups.HideEffect(explose.ObjH);
			Groups.HideEffect(explose.ObjA);
		}

		public void OnAntiLaserHit(int obsObjID)
		{
		}

		/// <summary>
		/// Runs after the main group, so an obstacle disabled by this hit has just exploded.
		/// </summary>
		void CheckExplode(int obsObjID)
		{
			if (!m_Armed.Contains(obsObjID) || Groups.IsLive(obsObjID)
				|| !Components.MapExplose.IsContain(obsObjID))
			{
				return;
			}
			m_Armed.Remove(obsObjID);

			var explose = Components.MapExplose.Get(obsObjID);
			var obstacle = Components.MapObstacle.Get(obsObjID);

			// The lines were placed at spawn; they are put on the obstacle's current row and
			// column, which may have changed since.
			if (explose.TransH != null)
			{
				explose.TransH.localPosition = Systems.ObsPos.GetObstaclePosition(obstacle.Row, 0, 1, 1);
			}
			if (explose.TransV != null)
			{
				Vector3 posV = explose.TransV.localPosition;
				posV.x = Systems.ObsPos.GetObstaclePosition(obstacle.Row, obstacle.Col, 1, 1).x;
				explose.TransV.localPosition = posV;
			}
			if (explose.TransA != null && Components.MapTransform.IsContain(obsObjID))
			{
				explose.TransA.localPosition = Components.MapTransform.Get(obsObjID).Value.localPosition;
			}

			Groups.PlayEffect(explose.ObjV, m_Config.EffectTime);
			Groups.PlayEffect(explose.ObjH, m_Config.EffectTime);
			Groups.PlayEffect(explose.ObjA, m_Config.EffectTime);
		}
	}
}
