namespace EVROVIA
{
	using UnityEngine;

	/// <summary>
	/// The transform of an entity's object.
	/// </summary>
	public class TransformComponent
	{
		public Transform Value;

		public TransformComponent(Transform value)
		{
			Value = value;
		}
	}
}
