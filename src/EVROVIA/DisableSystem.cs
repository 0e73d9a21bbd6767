namespace EVROVIA
{
	using UnityEngine;

	/// <summary>
	/// Clears the board: every obstacle and what belongs to it.
	/// </summary>
	public class DisableSystem
	{
		/// <summary>
		/// Destroys every obstacle with its label and its laser, explosion and add-ball objects,
		/// stops their tweens, drops them from the Components maps and empties the board grid.
		/// </summary>
		public void ClearAllObstacle()
		{
			foreach (var objID in Components.MapObstacle.GetArrayObjID())
			{
				Systems.Tweens.Kill(objID);

				if (Components.MapListRenders.IsContain(objID))
				{
					foreach (var renderer in Components.MapListRenders.Get(objID).Renderers)
					{
						if (renderer != null)
						{
							Systems.Tweens.Kill(renderer.GetInstanceID());
						}
					}
				}

				if (Components.MapText.IsContain(objID))
				{
					var rect = Components.MapText.Get(objID).Rect;
					if (rect != null)
					{
						Systems.Tweens.Kill(rect.GetInstanceID());
						DestroyObj(rect.gameObject);
					}
				}

				if (Components.MapLaser.IsContain(objID))
				{
					var laser = Components.MapLaser.Get(objID);
					DestroyObj(laser.ObjV);
					DestroyObj(laser.ObjH);
				}

				if (Components.MapExplose.IsContain(objID))
				{
					var explose = Components.MapExplose.Get(objID);
					DestroyObj(explose.ObjV);
					DestroyObj(explose.ObjH);
					DestroyObj(explose.ObjA);
				}

				if (Components.MapAddBall.IsContain(objID))
				{
					var addBall = Components.MapAddBall.Get(objID);
					if (addBall.CurrentTween != null && addBall.CurrentTween.IsActive())
					{
						addBall.CurrentTween.Kill();
					}
					DestroyObj(addBall.CloneObj);
				}

				if (Components.MapTransform.IsContain(objID))
				{
					var trans = Components.MapTransform.Get(objID).Value;
					if (trans != null)
					{
						DestroyObj(trans.gameObject);
					}
				}

				Components.Remove(objID);
			}

			if (Components.LevelTable != null)
			{
				Components.LevelTable.SetEmptyAll();
			}
		}

		static void DestroyObj(GameObject obj)
		{
			if (obj == null)
			{
				return;
			}
			Systems.Tweens.Kill(obj.GetInstanceID());
			PrefabHelper.Destroy(obj);
		}
	}
}
