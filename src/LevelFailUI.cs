/*
 * Drives the level-fail panel. Init caches its widgets by fixed child indices under the first
 * child, and Show fills in stage and score and starts the fail-image and reward tweens. A reshow
 * skips the count-up and the fail animation and shows the final state at once. StopAllTween kills
 * the tweens Show created. Init must run before Show, StopAllTween or ShowRemoveAdsBtn.
 */
using System;
using Object = UnityEngine.Object;
using UnityEngine;
using EVROVIA;
using DG.Tweening;
using Archon.SwissArmyLib.Coroutines;
using UnityEngine.UI;

public class LevelFailUI : MonoBehaviour 
{
	private Text m_StageIndex;
	private Text m_Score;
	private Text m_Ruby;

	private RectTransform m_RetryBtn;
	private RectTransform m_FailImg;
	private RectTransform m_RewardObjFail;

    private float m_RewardPosY;

	private Tween m_ButtonTween;
	private Tween m_RewardTween;
	private Tween m_FailTween;

    private GameObject m_RemoveAds;

	public void Init()
    {
		// Uses the same child indices as the clear panel for the stage, ruby, image, score,
		// reward, next/retry and remove-ads entries.
		var mainChild = transform.GetChild(0);

        m_StageIndex =	mainChild.GetChild(2).GetComponent<Text>();
        m_Ruby       =	mainChild.GetChild(3).GetChild(1).GetComponent<Text>();
        m_FailImg    =	mainChild.GetChild(4).GetComponent<RectTransform>();
        m_Score      = mainChild.GetChild(6).GetChild(1).GetComponent<Text>();

		var rewardObj = mainChild.GetChild(7);
		m_RewardObjFail = rewardObj.GetChild(1).GetComponent<RectTransform>();
		m_RewardPosY = m_RewardObjFail.anchoredPosition.y;

        m_RemoveAds = mainChild.GetChild(11).gameObject;

        m_RemoveAds.GetComponent<IapNoAdsUI>().SetData();

        m_RetryBtn = mainChild.GetChild(9).GetComponent<RectTransform>();
    }

	public void Show(int level, int score, bool isReshow = false)
	{
		m_StageIndex.text = level.ToString();
        if (!isReshow)
		{
			// The count-up starts from three quarters of the score using integer division, so 400
			// runs from 300 to 400 over half a second.
			Tween tween = GeneralTween.TweenTextCountUp(m_Score, score * 3 / 4, score, duration:0.5f);
			GeneralTween.StartTween(tween);

            m_FailTween = GeneralTween.TweeningFail(m_FailImg);
        }
        else
        {
			m_FailImg.transform.localScale = Vector3.one;
			m_Score.text = score.ToString();
        }

		// Runs on both paths, so a reshow restarts the reward tween from the resting y stored in
		// Init.
		m_RewardTween = GeneralTween.TweeningReward(m_RewardObjFail, m_RewardPosY);
    }
	
	public void StopAllTween()
	{
		if (m_ButtonTween != null)
		{
			m_ButtonTween.Kill();
		}

		if (m_RewardTween != null)
		{
			m_RewardTween.Kill();
		}
		
		if (m_FailTween != null)
        {
            m_FailTween.Kill();
        }
	}
	
	public void UpdateRuby(int value)
	{
		// Falls back to Init's child path so the ruby text can be set even before Init has run.
		if (m_Ruby == null) m_Ruby = transform.GetChild(0).GetChild(3).GetChild(1).GetComponent<Text>();
        m_Ruby.text = RubyFormat.GetRubyFormat(value);
    }

    public void ShowRemoveAdsBtn(bool isShow)
    {
        m_RemoveAds.SetActive(isShow);
    }
}
