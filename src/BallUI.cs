using EVROVIA;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A ball in the shop: its price while locked, and a mark while it is the ball in use. OnClick
/// is wired to the ball's button.
/// </summary>
public class BallUI : MonoBehaviour
{
	[SerializeField] EventController m_EventController;
	[SerializeField] Text m_Price;
	/// <summary>
	/// Shown while the ball is locked, together with the price.
	/// </summary>
	[SerializeField] GameObject m_LockObj;
	[SerializeField] GameObject m_PriceObj;
	[SerializeField] GameObject m_SelectedObj;

	public void SetData(BallInfo info)
	{
		m_Price.text = RubyFormat.GetRubyFormat(info.Price);
	}

	public void SetState(bool isUnlocked, bool isSelected)
	{
		m_LockObj.SetActive(!isUnlocked);
		m_PriceObj.SetActive(!isUnlocked);
		m_SelectedObj.SetActive(isSelected);
	}

	/// <summary>
	/// The shop decides what a click does: buy, select, or send the player to the ruby shop.
	/// </summary>
	public void OnClick()
	{
		m_EventController.RaiseEvent(GameEvent.SHOP_BALL_CLICK, this);
	}
}
