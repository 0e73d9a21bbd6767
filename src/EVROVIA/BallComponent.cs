/*
 * Per-ball state: a movement direction, delay and stop flags, the last hit object ID (starting at
 * 0), a start tick, two positions and the renderer.
 */
namespace EVROVIA
{
	using UnityEngine;
	using DG.Tweening;

	public class BallComponent
	{
		public Vector3 Direct;
		public bool IsDelay;
		public bool IsStop;
		public int LastHitObjID;
		public int TickStart;
		public SpriteRenderer Renderer;
		public Vector3 Position;
		public Vector3 Position0;

		public BallComponent(Vector3 direct, bool isDelay, bool isStop, SpriteRenderer renderer)
		{
			this.Direct = direct;
			this.IsDelay = isDelay;
			this.IsStop = isStop;
			this.LastHitObjID = 0;
			this.Renderer = renderer;
		}
	}
}
