namespace EVROVIA
{
	using UnityEngine;

	public class TransformComponent
	{
		public Transform Value;

		public TransformComponent(Transform value)
		{
			Value = value;
		}
	}
}
