/*
 * Pairs an object's hit-point value with its sprite data and the renderer that shows it.
 */
namespace EVROVIA
{
	using UnityEngine;

	public class HitPointComponent
	{
		public int Value;
		public SpriteHitPointData SpriteHp;
		public SpriteRenderer Renderer;

		public HitPointComponent(int value, SpriteHitPointData spriteHp, SpriteRenderer renderer)
		{
			Value = value;
			SpriteHp = spriteHp;
			Renderer = renderer;
		}
	}
}
