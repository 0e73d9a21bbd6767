/*
 * Composite IObstacleGroup: each event method forwards its arguments to every group in Value, in
 * array order.
 */
namespace EVROVIA
{
	public class ObstacleGroupComponent : IObstacleGroup
	{
		public IObstacleGroup[] Value;

		/// <summary>
		/// With no arguments, Value is an empty array and every call does nothing. An explicit null
		/// array makes each call throw when it reads Length.
		/// </summary>
		public ObstacleGroupComponent(params IObstacleGroup[] value)
		{
			Value = value;
		}

		public void DisableObstacle(int obsObjID)
		{
			for(int i = 0; i < Value.Length; i++)
				Value[i].DisableObstacle(obsObjID);
		}

		public void OnExploseHit(int ballObjID, int obsObjID)
		{
			for (int i = 0; i < Value.Length; i++)
				Value[i].OnExploseHit(ballObjID, obsObjID);
		}

		public void OnLaserHit(int ballObjID, int obsObjID)
		{
			for (int i = 0; i < Value.Length; i++)
				Value[i].OnLaserHit(ballObjID, obsObjID);
		}

		public void OnNewObstacle(int obsObjID)
		{
			for (int i = 0; i < Value.Length; i++)
				Value[i].OnNewObstacle(obsObjID);
		}

		public void OnObstacleHit(int ballObjID, int obsObjID)
		{
			for (int i = 0; i < Value.Length; i++)
				Value[i].OnObstacleHit(ballObjID, obsObjID);
		}

		public void OnLightningHit(int obsObjID)
		{
			for (int i = 0; i < Value.Length; i++)
				Value[i].OnLightningHit(obsObjID);
		}

		public void OnAntiLaserHit(int obsObjID)
		{
			for (int i = 0; i < Value.Length; i++)
				Value[i].OnAntiLaserHit(obsObjID);
		}
	}
}
