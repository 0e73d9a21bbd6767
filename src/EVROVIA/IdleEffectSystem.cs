namespace EVROVIA
{
	using UnityEngine;

	/// <summary>
	/// Keeps an obstacle's idle effect (ExploseComponent.ObjIdleFX) on the obstacle. Obstacles
	/// without one are left alone.
	/// </summary>
	public class IdleEffectSystem
	{
		public void UpdatePosition(int objID, Vector3 position)
		{
			var idleFx = GetIdleFX(objID);
			if (idleFx != null)
			{
				idleFx.transform.position = position;
			}
		}

		/// <summary>
		/// size is the world size of the obstacle's cells.
		/// </summary>
		public void UpdateSize(int objID, Vector3 size)
		{
			var idleFx = GetIdleFX(objID);
			if (idleFx != null)
			{
				idleFx.transform.localScale = new Vector3(size.x, size.y, 1f);
			}
		}

		GameObject GetIdleFX(int objID)
		{
			if (!Components.MapExplose.IsContain(objID))
			{
				return null;
			}
			return Components.MapExplose.Get(objID).ObjIdleFX;
		}
	}
}
