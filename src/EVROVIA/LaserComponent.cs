/*
 * Holds the vertical and horizontal laser objects of a laser type, and caches the transform and
 * particle system of each non-null object before activating it.
 */
namespace EVROVIA
{
	using UnityEngine;

	public class LaserComponent
	{
		public GameObject ObjV;
		public GameObject ObjH;
		public Transform TransV;
		public Transform TransH;
		public Vector2 Scale;
		public LaserType Type;
		public bool IsActivated;
		public bool IsRaiseHP;
		public ParticleSystem EffectV;
		public ParticleSystem EffectH;

		public LaserComponent(GameObject objLaserV, GameObject objLaserH, LaserType type, bool isRaiseHP)
		{
			ObjH = objLaserH;
			ObjV = objLaserV;

			if (ObjH != null)
			{
				TransH = ObjH.transform;
				// GetComponent returns null when the object has no ParticleSystem.
				EffectH = ObjH.GetComponent<ParticleSystem>();
				ObjH.SetActive(true);
			}

			if (ObjV != null)
			{
				TransV = ObjV.transform;
				EffectV = ObjV.GetComponent<ParticleSystem>();
				ObjV.SetActive(true);
			}

			Type = type;
			IsActivated = false;
			IsRaiseHP = isRaiseHP;
		}
	}
}
