using EVROVIA;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The reward-video button of the end screens: the reward's icon and amount, with a shine
/// sweeping over it.
/// </summary>
public class RewardGOUI : MonoBehaviour
{
	/// <summary>
	/// One icon per RewardType, in the enum's order.
	/// </summary>
	[SerializeField] Sprite[] m_RewardIcons;
	[SerializeField] Image m_Icon;
	[SerializeField] Text m_Amount;
	[SerializeField] LightBtnEffect m_LightEffect;

	public void Init()
	{
		m_LightEffect.Init();
	}

	public void SetReward(RewardType type, int amount)
	{
		int index = (int)type;
		if (index >= 0 && index < m_RewardIcons.Length)
		{
			m_Icon.sprite = m_RewardIcons[index];
		}
		m_Amount.text = "x " + amount;
	}

	/// <summary>
	/// Restarts the shine; one left running from before is stopped first.
	/// </summary>
	public void StartLightEffect()
	{
		m_LightEffect.StopEffect();
		m_LightEffect.StartEffect();
	}

	public void StopLightEffect()
	{
		m_LightEffect.StopEffect();
	}
}
