using UnityEngine;

/// <summary>
/// The levels: how many there are and their star scores (levelStarScores), the player's state
/// on each (levelStates, saved) and the level being played (currentLevel, from 0).
/// </summary>
[CreateAssetMenu(menuName = "Data/ListLevelsData")]
public class ListLevelsData : ScriptableObject
{
	/// <summary>
	/// One entry per level; its length is the number of levels.
	/// </summary>
	public LevelStarScore[] levelStarScores;
	public LevelState[] levelStates;
	/// <summary>
	/// Set by the cheat code: every level playable.
	/// </summary>
	public bool isUnlockAll;
	public int currentLevel;

	/// <summary>
	/// Makes one state per level with the first level unlocked, then takes over the saved states
	/// (null when nothing is saved) of the levels that still exist.
	/// </summary>
	public void InitLevelStates(LevelState[] saved)
	{
		int count = levelStarScores != null ? levelStarScores.Length : 0;
		var states = new LevelState[count];

		for (int i = 0; i < count; i++)
		{
			states[i] = new LevelState();
			if (saved != null && i < saved.Length && saved[i] != null)
			{
				states[i].Star = saved[i].Star;
				states[i].IsUnlock = saved[i].IsUnlock;
			}
		}
		if (count > 0)
		{
			states[0].IsUnlock = true;
		}

		levelStates = states;
	}

	/// <summary>
	/// Unlocks every level when isUnlockAll is set.
	/// </summary>
	public void CheckUnlockAll()
	{
		if (!isUnlockAll)
		{
			return;
		}
		for (int i = 0; i < levelStates.Length; i++)
		{
			levelStates[i].IsUnlock = true;
		}
	}

	/// <summary>
	/// Keeps star for the current level when it beats the stars already won there.
	/// </summary>
	public void SetStarCurrentLevel(int star)
	{
		var state = levelStates[currentLevel];
		if (star > state.Star)
		{
			state.Star = star;
		}
	}

	/// <summary>
	/// Unlocks the level after the current one, when there is one.
	/// </summary>
	public void SetUnlockNextLevel()
	{
		int next = currentLevel + 1;
		if (next < levelStates.Length)
		{
			levelStates[next].IsUnlock = true;
		}
	}
}
