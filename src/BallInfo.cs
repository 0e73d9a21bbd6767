/// <summary>
/// A ball of the shop.
/// </summary>
[System.Serializable]
public class BallInfo
{
	/// <summary>
	/// Rubies needed to unlock the ball.
	/// </summary>
	public int Price;
}
