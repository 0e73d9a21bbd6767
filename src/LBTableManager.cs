using EVROVIA;
using UnityEngine;

/// <summary>
/// Board tabs of the leaderboard: World/Friend and the three modes, each with a highlight shown
/// while it is chosen.
/// </summary>
public class LBTableManager : MonoBehaviour
{
	[SerializeField] GameObject m_WorldOn;
	[SerializeField] GameObject m_FriendOn;
	[SerializeField] GameObject m_LevelOn;
	[SerializeField] GameObject m_ClassicOn;
	[SerializeField] GameObject m_Balls100On;

	/// <summary>
	/// Starts on the world board in Level mode, as the leaderboard controller does.
	/// </summary>
	public void Init()
	{
		ChooseLB(LBType.World, Mode.Level);
	}

	public void ChooseLB(LBType type, Mode mode)
	{
		m_WorldOn.SetActive(type == LBType.World);
		m_FriendOn.SetActive(type == LBType.Friend);

		m_LevelOn.SetActive(mode == Mode.Level);
		m_ClassicOn.SetActive(mode == Mode.Classic);
		m_Balls100On.SetActive(mode == Mode.OneHundred);
	}
}
