namespace EVROVIA
{
	using UnityEngine;

	/// <summary>
	/// Grid placement of an obstacle. IsMoveDown and NextRow are set by LevelTableComponent during
	/// each turn's calculation.
	/// </summary>
	public class ObstacleComponent
	{
		public int Row;			//row index, start 0, end table.Rows - 1
		public int Col;			//col index, start 0, end table.Cols - 1
		public int Width;		//number of cols, start 1
		public int Height;		//number of rows, start 1
		public bool IsMoveDown;		//Check this obstacle can move down ?
		public int NextRow;		//row is updated next frame. We should check this field

		public ObstacleComponent(int row, int col, int width, int height)
		{
			this.Row = row;
			this.Col = col;
			this.Width = width;
			this.Height = height;
		}
	}
}
