namespace EVROVIA
{
	using UnityEngine;

	/// <summary>
	/// One dot of the aiming preview: the direction it travels on and its renderer.
	/// </summary>
	public class PreviewBallComponent
	{
		public Vector3 Direct;
		public SpriteRenderer Renderer;

		public PreviewBallComponent(Vector3 direct, SpriteRenderer renderer)
		{
			Direct = direct;
			Renderer = renderer;
		}
	}
}
