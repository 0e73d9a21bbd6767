/*
 * Pop-up that shows a reward's icon and amount. Init caches both from the first two children and
 * makes them transparent. ShowFx then picks the sprite for the reward type, makes both opaque, and
 * fades them out over the configured time while the rect rises 20 units.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TreasureFx : MonoBehaviour
{
	public Sprite m_Ruby;
	public Sprite m_Lightning;
	public Sprite m_RaiseDam;
	public Sprite m_Multi;
	public Sprite m_OneCol;
	public Sprite m_OneBall;
	public Sprite m_Undo;

	Image m_Icon;
	Text m_Amount;
	float m_TimeFx;
	[HideInInspector]
	public RectTransform Rect;

	public void Init(float timeFx)
	{
		m_TimeFx = timeFx;
		// Child order matters: child 0 must hold an Image and child 1 a Text.
		m_Icon = transform.GetChild(0).GetComponent<Image>();
		m_Amount = transform.GetChild(1).GetComponent<Text>();
		Rect = GetComponent<RectTransform>();
		var color = m_Amount.color;
		color.a = 0f;
		m_Amount.color = color;
		color = m_Icon.color;
		color.a = 0f;
		m_Icon.color = color;
	}

	public void ShowFx(EVROVIA.Reward reward)
	{
		switch (reward.type)
		{
			case EVROVIA.RewardType.Lightning:
				m_Icon.sprite = m_Lightning;
				break;

			case EVROVIA.RewardType.RaiseDam:
				m_Icon.sprite = m_RaiseDam;
				break;

			case EVROVIA.RewardType.Multi:
				m_Icon.sprite = m_Multi;
				break;

			case EVROVIA.RewardType.RemoveCol:
				m_Icon.sprite = m_OneCol;
				break;

			case EVROVIA.RewardType.Destroyer:
				m_Icon.sprite = m_OneBall;
				break;

			case EVROVIA.RewardType.Undo:
				m_Icon.sprite = m_Undo;
				break;

			case EVROVIA.RewardType.Ruby:
				m_Icon.sprite = m_Ruby;
				break;
		}
		m_Amount.text = "x " + reward.Amount.ToString();
		var color = m_Amount.color;
		color.a = 1f;
		m_Amount.color = color;
		color = m_Icon.color;
		color.a = 1f;
		m_Icon.color = color;
		m_Amount.DOFade(0f, m_TimeFx).SetEase(Ease.InQuad).SetRecyclable(false);
		m_Icon.DOFade(0f, m_TimeFx).SetEase(Ease.InQuad).SetRecyclable(false);
		// The rise starts from the current y, so a repeated call climbs another 20 units above
		// wherever the last one left the rect.
		var posY = Rect.anchoredPosition.y + 20f;
		Rect.DOAnchorPosY(posY, m_TimeFx).SetEase(Ease.OutQuad).SetRecyclable(false);
	}
}
