using UnityEngine;

/// <summary>
/// Scores of the modes: the last and best results, saved between runs.
/// </summary>
[CreateAssetMenu(menuName = "Data/GameProgressData")]
public class GameProgressData : ScriptableObject
{
	/// <summary>
	/// Score of the level just played.
	/// </summary>
	public int NewScore;
	/// <summary>
	/// Stars won by NewScore, 1 to 3.
	/// </summary>
	public int StarLevel;
	/// <summary>
	/// Highest level cleared, counted from 1; 0 before any.
	/// </summary>
	public int BestPassLevel;
	public int BestScore100;
	/// <summary>
	/// Score of the current or last 100-balls game.
	/// </summary>
	public int ScoreBalls100;
	public int BestTurnClassic;

	public void ResetAll()
	{
		NewScore = 0;
		StarLevel = 0;
		BestPassLevel = 0;
		BestScore100 = 0;
		ScoreBalls100 = 0;
		BestTurnClassic = 0;
	}

	public void Clone(GameProgressData other)
	{
		NewScore = other.NewScore;
		StarLevel = other.StarLevel;
		BestPassLevel = other.BestPassLevel;
		BestScore100 = other.BestScore100;
		ScoreBalls100 = other.ScoreBalls100;
		BestTurnClassic = other.BestTurnClassic;
	}

	/// <summary>
	/// Records a cleared level: its score, the stars the score earns on the current level (one
	/// for clearing, one more for each star score reached) and the best level cleared.
	/// </summary>
	public void SetScoreLevel(int score, ListLevelsData levels)
	{
		NewScore = score;

		int level = levels.currentLevel;
		int star = 1;
		if (levels.levelStarScores != null && level >= 0 && level < levels.levelStarScores.Length)
		{
			var starScore = levels.levelStarScores[level];
			if (score >= starScore.TwoStars)
			{
				star++;
			}
			if (score >= starScore.ThreeStars)
			{
				star++;
			}
		}
		StarLevel = star;

		if (level + 1 > BestPassLevel)
		{
			BestPassLevel = level + 1;
		}
	}
}
