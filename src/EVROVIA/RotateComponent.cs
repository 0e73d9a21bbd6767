namespace EVROVIA
{
	using UnityEngine;

	/// <summary>
	/// The object of an obstacle that turns, its direction and its speed.
	/// </summary>
	public class RotateComponent
	{
		public GameObject Obj;
		public bool IsClockwise;
		public float Speed;

		public RotateComponent(GameObject obj, bool isClockwise, float speed)
		{
			Obj = obj;
			IsClockwise = isClockwise;
			Speed = speed;
		}
	}
}
