namespace EVROVIA
{
	using UnityEngine;

	/// <summary>
	/// Grid of obstacle IDs indexed [row, col], where col is a true column. It works out NextRow
	/// for each obstacle that drops this turn.
	/// </summary>
	public class LevelTableComponent
	{
		int[,] ObjIDs;						//ObjIDs ~ table objIDs [row, col]
		bool[,] IsObjs;						//false = no obj; true = have obj
		public int Rows;					//table's row
		public int Cols;					//number cols of table
		int m_HalfCols;

		public LevelTableComponent(int rows, int cols)
		{
			ObjIDs = new int[rows, cols];
			IsObjs = new bool[rows, cols];
			Rows = rows;
			Cols = cols;
			m_HalfCols = Cols / 2;
			// Every cell starts empty with ID 0.
			SetEmptyAll();
		}

		public void SetEmptyAll()
		{
			for (int i = 0; i < Rows; i++)
			{
				for (int j = 0; j < Cols; j++)
				{
					ObjIDs[i, j] = 0;
					IsObjs[i, j] = false;
				}
			}
		}

		public bool IsHasObj(int row, int col)
		{
			return IsObjs[row, col];
		}

		public int GetObjID(int row, int col)
		{
			return ObjIDs[row, col];
		}

		/// <summary>
		/// Marks a block of width columns and height rows, extending up and right from (row, col).
		/// The caller has to keep it inside the grid.
		/// </summary>
		public void SetObjID(int objID, int row, int col, int width, int height)
		{
			for (int i = 0; i < width; i++)
			{
				for (int j = 0; j < height; j++)
				{
					ObjIDs[row + j, col + i] = objID;
					IsObjs[row + j, col + i] = true;
				}
			}
		}


		public void SetNoObj(int row, int col, int width, int height)
		{
			for (int i = 0; i < width; i++)
			{
				for (int j = 0; j < height; j++)
				{
					ObjIDs[row + j, col + i] = 0;
					IsObjs[row + j, col + i] = false;
				}
			}
		}


		/// <summary>
		/// Sorts a copy of the IDs by Row. That array is then discarded.
		/// </summary>
		public void SortByRow()
		{
			int[] arr = Components.MapObstacle.GetArrayObjID();

			for (int i = 0; i < arr.Length; i++)
			{
				for (int j = i + 1; j < arr.Length; j++)
				{
					var iObjID = arr[i];
					var jObjID = arr[j];

					//MapObstacle is dictionary, use Get instead of operator []
					if (Components.MapObstacle.Get(iObjID).Row > Components.MapObstacle.Get(jObjID).Row)
					{
						arr[i] = jObjID;
						arr[j] = iObjID;
					}
				}
			}
		}

		/// <summary>
		/// Must run before CalculateTopDown. Every enabled obstacle that isn't static is set to
		/// move and given NextRow = Row. Then anything resting on a solid static obstacle is held
		/// in place.
		/// </summary>
		public void SetUpBeforeCalculate()
		{
			int[] arrObjIDs = Components.MapObstacle.GetArrayObjID();


			//Setup isDown obstacle
			for (int i = 0; i < arrObjIDs.Length; i++)
			{
				var objID = arrObjIDs[i];
				var isDisable = Components.MapIsDisable.Get(objID).Value;

				if (isDisable)
					continue;

				var obstacle = Components.MapObstacle.Get(objID);
				obstacle.IsMoveDown = !Components.MapStaticObs.IsContain(objID);
				obstacle.NextRow = obstacle.Row;
			}

			//Setup note can move down above static obstacle
			for (int i = 0; i < arrObjIDs.Length; i++)
			{
				var objID = arrObjIDs[i];

				if (!Components.MapStaticObs.IsContain(objID))
					continue;

				var isDisable = Components.MapIsDisable.Get(objID).Value;
				if (isDisable)
					continue;

				// A static obstacle that can be passed through does not hold up what sits on it.
				if (Components.MapStaticObs.Get(objID).IsGoThrough)
					continue;

				var obstacle = Components.MapObstacle.Get(objID);
				var row = obstacle.Row;
				var col = Components.LevelTable.ConvertTrueColumn(obstacle.Col);

				Components.LevelTable.SetObjAboveIsNotMove(row, col, obstacle.Width, obstacle.Height);
			}
		}

		/// <summary>
		/// Walks up recursively through the obstacles stacked on this block and marks each one as
		/// fixed.
		/// </summary>
		private void SetObjAboveIsNotMove(int row, int col, int width, int height)
		{
			int checkRow = row + height; //check first row above obstacle

			if (checkRow >= Rows)//outside table
				return;

			//loop at the row above obstacle.
			//we will note all obstacle can't move down
			for (int j = col; j < col + width; j++)
			{
				//if no obstacle then jump to next iteration
				if (!IsObjs[checkRow, j])
					continue;

				//have obstacle, get its objID
				var objID = GetObjID(checkRow, j);

				bool isDisable = Components.MapIsDisable.Get(objID).Value;
				if (isDisable)
					continue;

				var obstacle = Components.MapObstacle.Get(objID);

				// Skipping obstacles that are already fixed stops the recursion from visiting the
				// same obstacle twice.
				if (!obstacle.IsMoveDown) //if already note, DO NOT renote
					continue;

				//setting no can move down
				obstacle.IsMoveDown = false;

				//other obstacle above it ...
				int r = obstacle.Row;
				int c = ConvertTrueColumn(obstacle.Col);
				SetObjAboveIsNotMove(r, c, obstacle.Width, obstacle.Height);
			}
		}

		/// <summary>
		/// Finds the tallest static obstacle inside the area. It returns false, with ID 0, when
		/// there isn't one.
		/// </summary>
		private bool IsHaveStaticObstacle(int row, int col, int width, int height, out int objID)
		{
			objID = 0;
			int maxHeight = 0;
			int obsObjID = 0;

			for (int i = 0; i < width; i++)
			{
				for (int j = 0; j < height; j++)
				{
					//Can happen when NextRow = 0 and then 0 - 1 = -1
					if (row + j < 0) continue;

					//if no obstacle, jump to next iteration
					if (IsObjs[row + j, col + i])
					{
						objID = ObjIDs[row + j, col + i];

						//same objID, jump to next iteration
						if (objID == obsObjID)
							continue;

						//check is static obstacle
						if (Components.MapStaticObs.IsContain(objID))
						{
							var highestStaticObs = Components.MapObstacle.Get(objID);
							//if highestStaticObs's height is higher than maxHeight,
							//then update it
							if (highestStaticObs.Height > maxHeight)
							{
								maxHeight = highestStaticObs.Height;
								obsObjID = objID;
							}
						}
					}
				}
			}
			objID = obsObjID;
			return maxHeight > 0;
		}

		/// <summary>
		/// Goes through the IDs from last to first. An obstacle that is moving drops one row,
		/// unless an earlier push has already given it a different NextRow.
		/// </summary>
		public void CalculateTopDown()
		{
			int[] arrObjIDs = Components.MapObstacle.GetArrayObjID();

			//run from bottom (because of Rows Z axis)
			for (int i = arrObjIDs.Length - 1; i >= 0; i--)
			{
				var objID = arrObjIDs[i];

				var isDisable = Components.MapIsDisable.Get(objID).Value;

				if (isDisable)
					continue;

				var obstacle = Components.MapObstacle.Get(objID);

				//skip all items that be noted move down
				if (!obstacle.IsMoveDown)
					continue;

				int row = obstacle.Row;
				int col = ConvertTrueColumn(obstacle.Col);

				//if NextRow is current row then equal row - 1
				//else keep it
				if (row == obstacle.NextRow)
					row = obstacle.NextRow = obstacle.Row - 1;
				else
					row = obstacle.NextRow;

				//Check NextRow can be overlayed above static obstacle
				int staticObsObjID;
				if (IsHaveStaticObstacle(row, col, obstacle.Width,
							obstacle.Height, out staticObsObjID))
				{
					var staticObs = Components.MapObstacle.Get(staticObsObjID);
					// Lands the obstacle just below the static one. For a static obstacle at row 3
					// and a height of 2, NextRow becomes 1.
					obstacle.NextRow = staticObs.Row - obstacle.Height;
					//we need push all matchs obtacle to the buttom
					//that has hight is equal obstacle height
					PushObjBelowDown(objID, row, obstacle.NextRow, col,
							obstacle.Width, obstacle.Height);
				}
			}
		}

		/// <summary>
		/// Goes down each column from row1 to row2. In each column only the first moving obstacle
		/// found is pushed, and the push then carries on from that obstacle.
		/// </summary>
		private void PushObjBelowDown(int upObjID, int row1, int row2,
				int col, int width, int height)
		{
			/*we need move all obstacle push down
			then check rest at below of move obstacle
			*/
			int curRow = row1;
			int desRow = row2;
			int curCol = col;
			int endCol = col + width - 1;

			//move in cols of obstacle and find all obstacle push down
			for (int j = curCol; j <= endCol; j++)
			{
				int count = 0;
				//from row 1 to row 2, find all obstacle that push down
				for (int i = curRow; i >= desRow; i--)
				{
					//Can happen when NextRow = 0 and then 0 - 1 = -1
					if (i < 0) continue;

					//no obstacle push down already no more obstacle
					if (count > 0) break;

					if (IsObjs[i, j])
					{
						var objID = ObjIDs[i, j];

						//same objID, jump to next iteration
						if (objID == upObjID)
							continue;

						var obstacle = Components.MapObstacle.Get(objID);

						if (!obstacle.IsMoveDown)
							continue;

						count += 1;

						//using height to push down
						//it has min row now, but it must be less than new desRow
						int lastRow = obstacle.NextRow;
						// Only ever moves an obstacle lower. For desRow 4 and height 2 it gets at
						// most row 2.
						int row = Mathf.Min(obstacle.NextRow, desRow - obstacle.Height);
						obstacle.NextRow = row;

						int newCol = ConvertTrueColumn(obstacle.Col);

						//because obstacle pushed, push down all obstacles 
						//that over its.
						PushObjBelowDown(objID, lastRow, row, newCol,
								obstacle.Width, obstacle.Height);
					}
				}
			}
		}

		//------------Convert a col to true col
		//Example:	Table has 1 row 4 col (mean 4 balls)
		//		normal col		true col
		//			0		2
		//			1		3
		//			2		4
		//			3		5
		public int ConvertTrueColumn(int col)
		{
			col += m_HalfCols;
			return col;
		}

		public int ConvertNormalColumn(int trueCol)
		{
			trueCol -= m_HalfCols;
			return trueCol;
		}

		/// <summary>
		/// Shows the warning when row 1 holds an obstacle that has hit points and more than 0 of
		/// them.
		/// </summary>
		public bool IsNeedShowWarning()
		{
			const int WARNING_ROW = 1;
			for (int i = 0; i < Cols; i++)
			{
				if (IsHasObj(WARNING_ROW, i))
				{
					int objID = GetObjID(WARNING_ROW, i);
					if (Components.MapHitPoint.IsContain(objID))
					{						
						var hp = Components.MapHitPoint.Get(objID).Value;
						if (hp > 0)
						{
							return true;
						}
					}
				}
			}
			return false;
		}
	}
}
