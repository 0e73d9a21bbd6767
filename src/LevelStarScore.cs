/// <summary>
/// Scores a level needs for more stars; clearing it at all gives one.
/// </summary>
[System.Serializable]
public class LevelStarScore
{
	public int TwoStars;
	public int ThreeStars;
}
