/*
 * Holds up to three explosion objects (V, H and A) for one laser type, plus cached transforms,
 * tweeners, a scale and effect objects.
 */
namespace EVROVIA
{
	using UnityEngine;
	using DG.Tweening;
	public class ExploseComponent
	{
		public GameObject ObjV;
		public GameObject ObjH;
		public GameObject ObjA;
		public Transform TransV;
		public Transform TransH;
		public Transform TransA;
		public Tweener TweenV;
		public Tweener TweenH;
		public Tweener TweenA;
		public Vector2 Scale;
		public LaserType Type;
		public GameObject ObjFX;
		public GameObject ObjIdleFX;

		public ExploseComponent(GameObject objExploseV, GameObject objExploseH, GameObject objExploseA, LaserType type)
		{
			ObjH = objExploseH;
			ObjV = objExploseV;
			ObjA = objExploseA;
			// Any of the three objects may be null, and its transform field then stays null.
			if (ObjH != null)
			{
				TransH = ObjH.transform;
			}

			if (ObjV != null)
			{
				TransV = ObjV.transform;
			}

			if (ObjA != null)
			{
				TransA = ObjA.transform;
			}
			Type = type;
		}
	}
}
