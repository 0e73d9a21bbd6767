using UnityEngine;

/// <summary>
/// The shop's balls, in the order of the shop's ball buttons and the ball sprites.
/// </summary>
[CreateAssetMenu(menuName = "Data/BallInfos")]
public class BallInfos : ScriptableObject
{
	public BallInfo[] BallInfo;
}
