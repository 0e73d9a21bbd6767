/*
 * For a black hole, stores the white hole's position as the destination and the unit direction
 * from white to black hole; otherwise both stay zero.
 */
namespace EVROVIA
{
	using UnityEngine;

	public class HoleComponent
	{
		public Vector3 DesPos;
		public bool IsBlackHole;
		public GameObject ObjFX;
		public Vector3 LoopDirect;
		public HoleComponent(bool isBlackHole, Transform whiteHoleTrans, Transform blackHoleTrans)
		{
			this.IsBlackHole = isBlackHole;

			if (isBlackHole)
			{
				DesPos = whiteHoleTrans.position;
				LoopDirect = (blackHoleTrans.position - whiteHoleTrans.position).normalized;
			}
		}
	}
}
