/// <summary>
/// What the player has done on one level; saved with the other levels' states.
/// </summary>
[System.Serializable]
public class LevelState
{
	/// <summary>
	/// Best stars won, 0 to 3; 0 while the level has not been cleared.
	/// </summary>
	public int Star;
	public bool IsUnlock;
}
