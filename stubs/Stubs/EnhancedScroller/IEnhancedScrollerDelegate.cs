// Stand-in for EnhancedScroller: the data source a scroller asks for its cells.
namespace EnhancedUI.EnhancedScroller
{
	public interface IEnhancedScrollerDelegate
	{
		int GetNumberOfCells(EnhancedScroller scroller);

		/// <summary>
		/// Height of the cell showing that data item.
		/// </summary>
		float GetCellViewSize(EnhancedScroller scroller, int dataIndex);

		/// <summary>
		/// A filled cell for the data item, normally taken with scroller.GetCellView(prefab).
		/// </summary>
		EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
	}
}
