/*
 * Stores a destination position and an activation flag that starts false.
 */
namespace EVROVIA
{
	using UnityEngine;

	public class BallBackComponent
	{
		public bool IsActivated;
		public Vector3 DesPos;
		public BallBackComponent(Vector3 desPos)
		{
			IsActivated = false;
			DesPos = desPos;
		}
	}
}
