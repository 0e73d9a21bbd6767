using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tweens shared by the end screens. They run on unscaled time, so a paused game does not
/// freeze its menus.
/// </summary>
public static class GeneralTween
{
	/// <summary>
	/// How far below its resting place a reward panel starts.
	/// </summary>
	const float RewardRiseDistance = 150f;

	/// <summary>
	/// Counts the text up from one number to another. The tween is made paused, with the text
	/// showing from; StartTween runs it.
	/// </summary>
	public static Tween TweenTextCountUp(Text text, int from, int to, float duration)
	{
		int value = from;
		text.text = from.ToString();

		Tween tween = DOTween.To(() => value, (int x) =>
		{
			value = x;
			text.text = value.ToString();
		}, to, duration)
		.SetEase(Ease.Linear)
		.SetUpdate(true);

		tween.Pause();
		return tween;
	}

	public static void StartTween(Tween tween)
	{
		if (tween != null)
		{
			tween.Play();
		}
	}

	/// <summary>
	/// Pops the "clear" title in from nothing to full size, overshooting a little.
	/// </summary>
	public static Tween TweeningClear(RectTransform rect)
	{
		return PopIn(rect, 0.5f);
	}

	/// <summary>
	/// Pops the "fail" title in from nothing to full size, overshooting a little.
	/// </summary>
	public static Tween TweeningFail(RectTransform rect)
	{
		return PopIn(rect, 0.5f);
	}

	/// <summary>
	/// Pulses a button between its scale and a tenth bigger, for as long as the tween lives.
	/// </summary>
	public static Tween TweeningButton(RectTransform rect, Vector3 scale)
	{
		rect.localScale = scale;
		return rect.DOScale(scale * 1.1f, 0.6f)
			.SetEase(Ease.InOutSine)
			.SetLoops(-1, LoopType.Yoyo)
			.SetUpdate(true);
	}

	/// <summary>
	/// Raises a reward panel from below into its resting height posY.
	/// </summary>
	public static Tween TweeningReward(RectTransform rect, float posY)
	{
		var pos = rect.anchoredPosition;
		pos.y = posY - RewardRiseDistance;
		rect.anchoredPosition = pos;
		return rect.DOAnchorPosY(posY, 0.5f)
			.SetEase(Ease.OutBack)
			.SetUpdate(true);
	}

	/// <summary>
	/// Gives a star that has just lit a short punch in size, ending at its normal size.
	/// </summary>
	public static Tween TweeningStarClear(Transform star)
	{
		star.localScale = Vector3.one;
		return star.DOPunchScale(Vector3.one * 0.5f, 0.3f, 6, 0.5f)
			.SetUpdate(true);
	}

	static Tween PopIn(RectTransform rect, float duration)
	{
		rect.localScale = Vector3.zero;
		return rect.DOScale(Vector3.one, duration)
			.SetEase(Ease.OutBack)
			.SetUpdate(true);
	}
}
