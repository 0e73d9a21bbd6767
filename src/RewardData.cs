using UnityEngine;

/// <summary>
/// Rewards of the end screens, which follow the player's progress.
/// </summary>
[CreateAssetMenu(menuName = "Data/RewardData")]
public class RewardData : ScriptableObject
{
	GameProgressData m_GameProgress;

	/// <summary>
	/// Binds the rewards to the progress loaded for this run.
	/// </summary>
	public void Init(GameProgressData gameProgress)
	{
		m_GameProgress = gameProgress;
	}
}
