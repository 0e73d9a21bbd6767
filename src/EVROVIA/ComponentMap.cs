namespace EVROVIA
{
	using System.Collections.Generic;

	/// <summary>
	/// Components of one kind keyed by object ID. IDs are kept in the order they were first added,
	/// and that is the order GetArrayObjID returns them in.
	/// </summary>
	public class ComponentMap<T> : IComponentMap
	{
		readonly Dictionary<int, T> m_Values = new Dictionary<int, T>();
		readonly List<int> m_Order = new List<int>();

		/// <summary>
		/// A fresh array on every call, so callers may keep it while the map changes.
		/// </summary>
		public int[] GetArrayObjID()
		{
			return m_Order.ToArray();
		}

		public bool IsContain(int objID)
		{
			return m_Values.ContainsKey(objID);
		}

		public void Remove(int objID)
		{
			if (m_Values.Remove(objID))
			{
				m_Order.Remove(objID);
			}
		}

		/// <summary>
		/// Adding an ID that is already held replaces its component and keeps its place.
		/// </summary>
		public void Add(int objID, T component)
		{
			if (!m_Values.ContainsKey(objID))
			{
				m_Order.Add(objID);
			}
			m_Values[objID] = component;
		}

		public T Get(int objID)
		{
			return m_Values[objID];
		}
	}
}
