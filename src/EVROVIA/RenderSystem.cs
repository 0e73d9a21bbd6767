namespace EVROVIA
{
	using UnityEngine;

	/// <summary>
	/// Keeps the renderer of the resting ball at the launch point, handed over by the aiming preview.
	/// </summary>
	public class RenderSystem
	{
		private SpriteRenderer m_FakeBall;

		public void SetFakeBall(SpriteRenderer fakeBall)
		{
			m_FakeBall = fakeBall;
		}
	}
}
