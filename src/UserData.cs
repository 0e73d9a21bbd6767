using System;
using UnityEngine;

/// <summary>
/// What the player owns: rubies, balls, skill counts and unlocked skills. The values set on the
/// asset are the new player's; ResetAll goes back to them.
/// </summary>
[CreateAssetMenu(menuName = "Data/UserData")]
public class UserData : ScriptableObject
{
	public int Ruby;
	/// <summary>
	/// The ball in use, an index into IsUnlockBalls.
	/// </summary>
	public int BallIndex;
	public bool[] IsUnlockBalls;
	public int OneColSkillCount;
	public int OneBallSkillCount;
	public int MultiSkillCount;
	/// <summary>
	/// One flag per SkillType, in the enum's order.
	/// </summary>
	public bool[] IsUnlockSkills;

	[NonSerialized] bool m_HasDefaults;
	[NonSerialized] int m_DefaultRuby;
	[NonSerialized] int m_DefaultBallIndex;
	[NonSerialized] bool[] m_DefaultUnlockBalls;
	[NonSerialized] int m_DefaultOneColSkillCount;
	[NonSerialized] int m_DefaultOneBallSkillCount;
	[NonSerialized] int m_DefaultMultiSkillCount;
	[NonSerialized] bool[] m_DefaultUnlockSkills;

	/// <summary>
	/// Back to the asset's own values, as a new player has them.
	/// </summary>
	public void ResetAll()
	{
		KeepDefaults();
		Ruby = m_DefaultRuby;
		BallIndex = m_DefaultBallIndex;
		IsUnlockBalls = CopyOf(m_DefaultUnlockBalls);
		OneColSkillCount = m_DefaultOneColSkillCount;
		OneBallSkillCount = m_DefaultOneBallSkillCount;
		MultiSkillCount = m_DefaultMultiSkillCount;
		IsUnlockSkills = CopyOf(m_DefaultUnlockSkills);
	}

	/// <summary>
	/// Takes over every value of other; the arrays are copied.
	/// </summary>
	public void Clone(UserData other)
	{
		KeepDefaults();
		Ruby = other.Ruby;
		BallIndex = other.BallIndex;
		IsUnlockBalls = CopyOf(other.IsUnlockBalls);
		OneColSkillCount = other.OneColSkillCount;
		OneBallSkillCount = other.OneBallSkillCount;
		MultiSkillCount = other.MultiSkillCount;
		IsUnlockSkills = CopyOf(other.IsUnlockSkills);
	}

	/// <summary>
	/// Unlocks every skill.
	/// </summary>
	public void UnlockAllSkill()
	{
		KeepDefaults();
		int count = Enum.GetValues(typeof(EVROVIA.SkillType)).Length;
		if (IsUnlockSkills == null || IsUnlockSkills.Length < count)
		{
			IsUnlockSkills = new bool[count];
		}
		for (int i = 0; i < IsUnlockSkills.Length; i++)
		{
			IsUnlockSkills[i] = true;
		}
	}

	/// <summary>
	/// Remembers the asset's values the first time anything here changes them.
	/// </summary>
	void KeepDefaults()
	{
		if (m_HasDefaults)
		{
			return;
		}
		m_HasDefaults = true;
		m_DefaultRuby = Ruby;
		m_DefaultBallIndex = BallIndex;
		m_DefaultUnlockBalls = CopyOf(IsUnlockBalls);
		m_DefaultOneColSkillCount = OneColSkillCount;
		m_DefaultOneBallSkillCount = OneBallSkillCount;
		m_DefaultMultiSkillCount = MultiSkillCount;
		m_DefaultUnlockSkills = CopyOf(IsUnlockSkills);
	}

	static bool[] CopyOf(bool[] values)
	{
		return values != null ? (bool[])values.Clone() : null;
	}
}
