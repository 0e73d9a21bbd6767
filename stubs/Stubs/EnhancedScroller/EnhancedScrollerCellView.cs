// Stand-in for EnhancedScroller: the base of a cell that a scroller places and recycles.
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
	public class EnhancedScrollerCellView : MonoBehaviour
	{
		/// <summary>
		/// Cells are recycled only into requests for a prefab with the same identifier.
		/// </summary>
		public string cellIdentifier;
	}
}
