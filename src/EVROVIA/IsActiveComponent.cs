/*
 * Wraps one or two GameObjects so their active state is read from the first and written to both
 * together.
 */
using UnityEngine;

namespace EVROVIA
{
	public class IsActiveComponent
	{
		GameObject m_Obj;
		GameObject m_Obj2;
		bool m_IsHave2;

		public IsActiveComponent(GameObject obj, bool isActive)
		{
			m_Obj = obj;

			m_Obj.SetActive(isActive);
			m_IsHave2 = false;
		}

		public IsActiveComponent(GameObject obj, GameObject obj2, bool isActive)
		{
			m_Obj = obj;
			m_Obj2 = obj2;

			m_Obj.SetActive(isActive);
			m_Obj2.SetActive(isActive);

			m_IsHave2 = true;
		}

		public bool Value
		{
			get
			{
				return m_Obj.activeSelf;
			}

			set
			{
				// SetActive runs only when the first object's state differs, so a second object
				// that is out of step is not corrected when the values match.
				if (value != m_Obj.activeSelf)
				{
					m_Obj.SetActive(value);
					if (m_IsHave2)
						m_Obj2.SetActive(value);
				}
			}
		}

		public void SetObj2(GameObject obj2)
		{
			m_Obj2 = obj2;
			// The added object takes the first object's current state.
			m_Obj2.SetActive(m_Obj.activeSelf);
			m_IsHave2 = true;
		}
	}
}
