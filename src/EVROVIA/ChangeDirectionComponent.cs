/*
 * Stores a Y angle and an X angle range for a direction change, with an activation flag that
 * starts false.
 */
namespace EVROVIA
{
	using UnityEngine;

	public class ChangeDirectionComponent
	{
		public float AngleY;
		public float AngleMinX;
		public float AngleMaxX;
		public bool IsActivated;

		public ChangeDirectionComponent(float angleY, float angleMinX, float angleMaxX)
		{
			AngleY = angleY;
			AngleMinX = angleMinX;
			AngleMaxX = angleMaxX;
			IsActivated = false;
		}
	}
}
