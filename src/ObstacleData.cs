/*
 * Serializable record of an obstacle's type, grid cell and hit points, with a field-by-field copy.
 */
using System;

[Serializable]
public class ObstacleData
{
	public int TypeID;
	public int Row;
	public int Col;
	public int HitPoint;	//Damage

	public ObstacleData Clone()
	{
		return new ObstacleData()
		{
			TypeID = this.TypeID,
			Row = this.Row,
			Col = this.Col,
			HitPoint = this.HitPoint
		};
	}
}
