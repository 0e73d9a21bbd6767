namespace EVROVIA
{
	using UnityEngine;

	public class RenderSystem
	{
		/// <summary>
		/// The resting ball at the launch point, handed over by the aiming preview.
		/// </summary>
		public SpriteRenderer FakeBall { get; private set; }

		public void SetFakeBall(SpriteRenderer fakeBall)
		{
			FakeBall = fakeBall;
		}
	}
}
