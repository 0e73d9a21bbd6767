namespace EVROVIA
{
	using UnityEngine;

	/// <summary>
	/// The renderer of an obstacle's shadow and the colour it is shown in.
	/// </summary>
	public class ShadowComponent
	{
		public SpriteRenderer Renderer;
		public Color Color;

		public ShadowComponent(SpriteRenderer renderer, Color color)
		{
			Renderer = renderer;
			Color = color;
		}
	}
}
