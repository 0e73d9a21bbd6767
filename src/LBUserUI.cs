using EnhancedUI.EnhancedScroller;
using EVROVIA;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One leaderboard row: place, name and score, plus the stars in Level mode. Also used for the
/// player's own row under the list.
/// </summary>
public class LBUserUI : EnhancedScrollerCellView
{
	[SerializeField] Text m_Rank;
	[SerializeField] Text m_Name;
	[SerializeField] Text m_Score;
	/// <summary>
	/// Shown only in Level mode, holding the star count.
	/// </summary>
	[SerializeField] GameObject m_StarObj;
	[SerializeField] Text m_Star;

	public void SetData100ball(int rank, string userId, int score)
	{
		SetRow(rank, userId, score);
		m_StarObj.SetActive(false);
	}

	public void SetDataClassic(int rank, string userId, int score)
	{
		SetRow(rank, userId, score);
		m_StarObj.SetActive(false);
	}

	public void SetDataLevel(int rank, string userId, int level, int star)
	{
		SetRow(rank, userId, level);
		m_StarObj.SetActive(true);
		m_Star.text = star.ToString();
	}

	/// <summary>
	/// Rank 0 means the user has no place on the board yet and shows as "-".
	/// </summary>
	void SetRow(int rank, string userId, int score)
	{
		m_Rank.text = rank > 0 ? rank.ToString() : "-";
		m_Name.text = Systems.LeaderBoard.GetUserName(userId);
		m_Score.text = score.ToString();
	}
}
