/*
 * Holds a lock flag, an upper and a lower lock transform, and a sorting group. Construction moves
 * each lock that is present to its start offset and enables the group if given.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace EVROVIA
{
	public class ObsChangeStateComponent
	{
		public bool IsLock;
		public Transform LockUp;
		public Transform LockDown;
		public Vector3 EndPos = Vector3.zero;
		/// <summary>
		/// These offsets are local positions, applied in the constructor.
		/// </summary>
		public Vector3 StartPosUp = new Vector3(-0.17f, 0.25f, 0f);
		public Vector3 StartPosDown = new Vector3(0.2f, -0.25f, 0f);
		public SortingGroup SortGroup;
		
		public ObsChangeStateComponent(Transform lockUp, Transform lockDown, SortingGroup sort)
		{
			LockUp = lockUp;
			LockDown = lockDown;
			SortGroup = sort;
			if (LockUp != null)
			{
				LockUp.localPosition = StartPosUp;

			}
			if (LockDown != null)
			{
				LockDown.localPosition = StartPosDown;
			}
			if (SortGroup != null)
			{
				SortGroup.enabled = true;
			}
		}
	}
}
