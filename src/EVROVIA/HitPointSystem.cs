namespace EVROVIA
{
	/// <summary>
	/// Keeps each obstacle's hit points, its label (MapText) and its sprite (SpriteHitPointData)
	/// in step.
	/// </summary>
	public class HitPointSystem
	{
		public Mode GameMode;

		/// <summary>
		/// A new game: the labels and sprites of the obstacles still on the board are redrawn from
		/// their hit points.
		/// </summary>
		public void StartNew()
		{
			RefreshAll(false);
		}

		/// <summary>
		/// A new turn: the labels and sprites of the live obstacles are redrawn from their hit
		/// points; with isForce the disabled ones are redrawn too.
		/// </summary>
		public void NewTurn(bool isForce)
		{
			RefreshAll(isForce);
		}

		public void SetHP(int objID, int hp)
		{
			if (!Components.MapHitPoint.IsContain(objID))
			{
				return;
			}

			var hitPoint = Components.MapHitPoint.Get(objID);
			hitPoint.Value = hp < 0 ? 0 : hp;
			Refresh(objID, hitPoint);
		}

		/// <summary>
		/// Lowers the hit points by damage, never below 0, and returns true when they reach 0 with
		/// this call. A locked change-state obstacle takes no damage unless isForce is set.
		/// </summary>
		public bool TakeDamage(int objID, int damage, bool isForce)
		{
			if (!Components.MapHitPoint.IsContain(objID))
			{
				return false;
			}

			if (!isForce && Components.MapChangeState.IsContain(objID)
				&& Components.MapChangeState.Get(objID).IsLock)
			{
				return false;
			}

			var hitPoint = Components.MapHitPoint.Get(objID);
			if (hitPoint.Value <= 0 || damage <= 0)
			{
				return false;
			}

			hitPoint.Value = damage >= hitPoint.Value ? 0 : hitPoint.Value - damage;
			Refresh(objID, hitPoint);

			return hitPoint.Value == 0;
		}

		public void EnableText(int objID)
		{
			SetTextActive(objID, true);
		}

		public void DisableText(int objID)
		{
			SetTextActive(objID, false);
		}

		void SetTextActive(int objID, bool isActive)
		{
			if (!Components.MapText.IsContain(objID))
			{
				return;
			}

			var rect = Components.MapText.Get(objID).Rect;
			if (rect != null && rect.gameObject.activeSelf != isActive)
			{
				rect.gameObject.SetActive(isActive);
			}
		}

		void RefreshAll(bool isForce)
		{
			foreach (var objID in Components.MapHitPoint.GetArrayObjID())
			{
				if (!isForce && Components.MapIsDisable.IsContain(objID)
					&& Components.MapIsDisable.Get(objID).Value)
				{
					continue;
				}

				Refresh(objID, Components.MapHitPoint.Get(objID));
			}
		}

		void Refresh(int objID, HitPointComponent hitPoint)
		{
			if (Components.MapText.IsContain(objID))
			{
				var text = Components.MapText.Get(objID).Text;
				if (text != null)
				{
					text.text = StringHelper.GetNumber(hitPoint.Value);
				}
			}

			if (hitPoint.SpriteHp != null && hitPoint.Renderer != null)
			{
				var sprite = hitPoint.SpriteHp.GetSprite(hitPoint.Value);
				if (sprite != null && hitPoint.Renderer.sprite != sprite)
				{
					hitPoint.Renderer.sprite = sprite;
				}
			}
		}
	}
}
