/*
 * Keeps one static component map per kind, keyed by entity ID, plus the board grid and game mode,
 * as global state for the controllers, systems and groups. An entity is just an int ID found in
 * some subset of the maps. Remove clears an ID from every map in s_AllMaps but leaves LevelTable
 * and GameMode alone.
 */
namespace EVROVIA
{
	/// <summary>
	/// Every entity's components, one map per kind, shared by the controllers, systems and groups.
	/// </summary>
	public static class Components
	{
		public static ComponentMap<BallComponent> MapBall = new ComponentMap<BallComponent>();
		public static ComponentMap<IsActiveComponent> MapIsActive = new ComponentMap<IsActiveComponent>();
		public static ComponentMap<TransformComponent> MapTransform = new ComponentMap<TransformComponent>();
		public static ComponentMap<ObstacleComponent> MapObstacle = new ComponentMap<ObstacleComponent>();
		public static ComponentMap<IsDisableComponent> MapIsDisable = new ComponentMap<IsDisableComponent>();
		public static ComponentMap<HitPointComponent> MapHitPoint = new ComponentMap<HitPointComponent>();
		public static ComponentMap<UITextComponent> MapText = new ComponentMap<UITextComponent>();
		public static ComponentMap<ShadowComponent> MapShadow = new ComponentMap<ShadowComponent>();
		public static ComponentMap<LaserComponent> MapLaser = new ComponentMap<LaserComponent>();
		public static ComponentMap<ExploseComponent> MapExplose = new ComponentMap<ExploseComponent>();
		public static ComponentMap<RotateComponent> MapRotate = new ComponentMap<RotateComponent>();
		public static ComponentMap<StaticObsComponent> MapStaticObs = new ComponentMap<StaticObsComponent>();
		public static ComponentMap<AddBallComponent> MapAddBall = new ComponentMap<AddBallComponent>();
		public static ComponentMap<ChangeDirectionComponent> MapChangeDirection = new ComponentMap<ChangeDirectionComponent>();
		public static ComponentMap<HoleComponent> MapHole = new ComponentMap<HoleComponent>();
		public static ComponentMap<BallBackComponent> MapBallBack = new ComponentMap<BallBackComponent>();
		public static ComponentMap<ObsChangeStateComponent> MapChangeState = new ComponentMap<ObsChangeStateComponent>();
		public static ComponentMap<SoundComponent> MapSound = new ComponentMap<SoundComponent>();
		public static ComponentMap<ListRendererComponent> MapListRenders = new ComponentMap<ListRendererComponent>();
		/// <summary>
		/// Holds each obstacle's main group object; GetStruckObstacles only picks targets that have
		/// an entry here.
		/// </summary>
		public static ComponentMap<IObstacleGroup> MapObstacleGroup = new ComponentMap<IObstacleGroup>();
		public static ComponentMap<PreviewBallComponent> MapPreviewBall = new ComponentMap<PreviewBallComponent>();

		/// <summary>
		/// The board's grid; ClassicController builds it in its setup.
		/// </summary>
		public static LevelTableComponent LevelTable;

		public static Mode GameMode;

		/// <summary>
		/// Static initializers run in textual order, so this array gets the map instances declared
		/// above it. A map declared below it would be null here. A new map must be declared above
		/// this line and added to the list, or Remove will leave its entries behind.
		/// </summary>
		static readonly IComponentMap[] s_AllMaps = new IComponentMap[]
		{
			MapBall, MapIsActive, MapTransform, MapObstacle, MapIsDisable, MapHitPoint, MapText,
			MapShadow, MapLaser, MapExplose, MapRotate, MapStaticObs, MapAddBall, MapChangeDirection,
			MapHole, MapBallBack, MapChangeState, MapSound, MapListRenders, MapObstacleGroup,
			MapPreviewBall
		};

		/// <summary>
		/// Drops the entity from every map. Its objects are left alone.
		/// </summary>
		public static void Remove(int objID)
		{
			// Removing an ID that a map does not hold does nothing, because ComponentMap.Remove
			// only changes its order list when the dictionary removal succeeds.
			for (int i = 0; i < s_AllMaps.Length; i++)
			{
				s_AllMaps[i].Remove(objID);
			}
		}
	}
}
