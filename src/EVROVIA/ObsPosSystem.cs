namespace EVROVIA
{
	using UnityEngine;

	/// <summary>
	/// Board grid positions, with the same formula as LevelEditorController.GetObstaclePosition.
	/// Column 0 sits on the zero point's x, so columns left of it are negative.
	/// </summary>
	public class ObsPosSystem
	{
		float m_Space;
		Vector2 m_GridSize;
		Vector3 m_ZeroPoint;

		public void Init(float space, Vector2 gridSize, Vector3 zeroPoint)
		{
			m_Space = space;
			m_GridSize = gridSize;
			m_ZeroPoint = zeroPoint;
		}

		/// <summary>
		/// Centre of a block width columns wide and height rows high whose bottom-left cell is
		/// (row, col).
		/// </summary>
		public Vector3 GetObstaclePosition(int row, int col, int width, int height)
		{
			float widthF = width + ((width - 1) * m_Space);
			float heightF = height + ((height - 1) * m_Space);

			float posX = m_ZeroPoint.x + col * m_GridSize.x + ((widthF - 1) * m_GridSize.x) * 0.5f;
			posX += (col * m_Space) * m_GridSize.x;

			float posY = m_ZeroPoint.y + row * m_GridSize.y + ((heightF - 1) * m_GridSize.y) * 0.5f;
			posY += (row * m_Space) * m_GridSize.y;

			return new Vector3(posX, posY, 0);
		}
	}
}
