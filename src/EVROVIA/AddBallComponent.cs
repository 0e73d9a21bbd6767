/*
 * Holds the state of one add-ball pickup: a target position, its object, a clone that starts
 * hidden, an activation flag and a current tween.
 */
namespace EVROVIA
{
	using UnityEngine;
	using DG.Tweening;

	public class AddBallComponent
	{
		public Vector3 DesPos;
		public GameObject Obj;
		public GameObject CloneObj;
		public bool IsActivated;
		public Vector3 NextStartPos;

		public Tween CurrentTween;

		public AddBallComponent(GameObject obj, GameObject cloneObj, Vector3 desPos)
		{
			Obj = obj;
			DesPos = desPos;
			CloneObj = cloneObj;
			CloneObj.SetActive(false);
			IsActivated = false;
		}
	}
}
