// Stand-in for EnhancedScroller: a vertical list of cells built from a delegate under a ScrollRect.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EnhancedUI.EnhancedScroller
{
	/// <summary>
	/// Lays out every cell the delegate gives, top to bottom, in the content of its ScrollRect,
	/// and keeps the cells of the last layout for reuse.
	/// </summary>
	public class EnhancedScroller : MonoBehaviour
	{
		[SerializeField]
		private ScrollRect m_ScrollRect;

		private readonly List<EnhancedScrollerCellView> m_ActiveCells = new List<EnhancedScrollerCellView>();
		private readonly List<EnhancedScrollerCellView> m_RecycledCells = new List<EnhancedScrollerCellView>();

		public IEnhancedScrollerDelegate Delegate { get; set; }

		/// <summary>
		/// The ScrollRect on this object unless one was assigned.
		/// </summary>
		public ScrollRect ScrollRect
		{
			get
			{
				if (m_ScrollRect == null)
					m_ScrollRect = GetComponent<ScrollRect>();
				return m_ScrollRect;
			}
			set { m_ScrollRect = value; }
		}

		/// <summary>
		/// Recycles the current cells, asks the delegate for the count and each cell, stacks them
		/// down from the top of the content and sizes the content to fit.
		/// </summary>
		public void ReloadData()
		{
			foreach (EnhancedScrollerCellView cell in m_ActiveCells) {
				if (cell == null)
					continue;
				cell.gameObject.SetActive(false);
				m_RecycledCells.Add(cell);
			}
			m_ActiveCells.Clear();
			if (Delegate == null)
				return;

			ScrollRect scrollRect = ScrollRect;
			RectTransform content = scrollRect != null && scrollRect.content != null
				? scrollRect.content
				: transform as RectTransform;
			int count = Delegate.GetNumberOfCells(this);
			float offset = 0f;
			for (int i = 0; i < count; i++) {
				float size = Delegate.GetCellViewSize(this, i);
				EnhancedScrollerCellView cell = Delegate.GetCellView(this, i, i);
				if (cell != null) {
					if (content != null)
						cell.transform.SetParent(content, false);
					cell.gameObject.SetActive(true);
					RectTransform rect = cell.transform as RectTransform;
					if (rect != null) {
						rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, -offset);
						rect.sizeDelta = new Vector2(rect.sizeDelta.x, size);
					}
					m_ActiveCells.Add(cell);
				}
				offset += size;
			}
			if (content != null)
				content.sizeDelta = new Vector2(content.sizeDelta.x, offset);
		}

		/// <summary>
		/// A recycled cell with the prefab's identifier, or a new copy of the prefab.
		/// </summary>
		public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
		{
			for (int i = 0; i < m_RecycledCells.Count; i++) {
				EnhancedScrollerCellView cell = m_RecycledCells[i];
				if (cell == null) {
					m_RecycledCells.RemoveAt(i--);
					continue;
				}
				if (cell.cellIdentifier == cellPrefab.cellIdentifier) {
					m_RecycledCells.RemoveAt(i);
					return cell;
				}
			}
			GameObject copy = Instantiate(cellPrefab.gameObject);
			return copy.GetComponent<EnhancedScrollerCellView>();
		}
	}
}
