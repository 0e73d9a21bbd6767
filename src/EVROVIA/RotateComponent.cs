namespace EVROVIA
{
	using UnityEngine;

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
