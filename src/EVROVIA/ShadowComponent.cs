namespace EVROVIA
{
	using UnityEngine;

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
