/*
 * Drives the level-clear panel. Init caches its widgets by fixed child indices under the first
 * child, and Show then fills in stage and score, animates the stars or sets them at once, and
 * starts the looping tweens plus a coroutine that polls for a loaded rewarded video. While it
 * polls, the not-loaded object with its spinning icon is shown, and once the video is ready the
 * loaded reward object replaces it. StopAllTween ends the looping animations, and
 * AfterShowRewardGO swaps both reward objects for the next button. Init must run before any other
 * method except UpdateRuby.
 */
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using UnityEngine;
using EVROVIA;
using System.Collections;
using DG.Tweening;
using Archon.SwissArmyLib.Coroutines;
using UnityEngine.UI;

public class LevelClearUI : MonoBehaviour 
{
	private Text m_StageIndex;
	private Text m_Score;
	private Text m_Ruby;

	private Sprite m_StarLock;
	private Sprite m_StarUnlock;

	private RectTransform m_NextBtn;
	private RectTransform m_ClearImg;
	private RectTransform m_RewardObjClear;
	private RectTransform m_VideoBtn;
	private RectTransform m_NotLoadedVideoBtn;

	/// <summary>
	/// Both arrays hold three entries filled by Init, so any star count passed to Show or
	/// IE_ShowStarUI must be between 0 and 3.
	/// </summary>
	private ParticleSystem[] m_StarParticles;
	private Image[] m_StarImgs;

    /// <summary>
    /// Resting y of the reward object, read once in Init and passed to every reward tween.
    /// </summary>
    private float m_RewardPosY;

	private Tween m_ButtonTween;
    private Tween m_ButtonTween2;
	private Tween m_RewardTween;
    private Tween m_ClearTween ;

    private GameObject m_RemoveAds;
    private GameObject m_LoadedRewardObj;
    private GameObject m_NotLoadedRewardObj;

	private RewardGOUI m_RewardGOUI;
    private Transform m_LoadingVideo;
    /// <summary>
    /// Handle returned by BetterCoroutines.Start for the spinner coroutine, used later to stop it.
    /// </summary>
    private int m_LoadingCorou;

	public void Init(Sprite starLock, Sprite starUnlock)
	{
        m_StarLock   = starLock;
        m_StarUnlock = starUnlock;

		// Every widget reference below depends on this fixed sibling order, so reordering children
		// in the prefab breaks these lookups.
		var mainChild = transform.GetChild(0);

        m_StageIndex = mainChild.GetChild(2).GetComponent<Text>();
        m_Ruby       = mainChild.GetChild(3).GetChild(1).GetComponent<Text>();
        m_Score      = mainChild.GetChild(6).GetChild(1).GetComponent<Text>();
        m_RemoveAds  = mainChild.GetChild(11).gameObject;

        m_RemoveAds.GetComponent<IapNoAdsUI>().SetData();

        m_NextBtn =	mainChild.GetChild(9).GetComponent<RectTransform>();
        m_ClearImg = mainChild.GetChild(4).GetComponent<RectTransform>();
        m_LoadedRewardObj = mainChild.GetChild(12).gameObject;
        m_NotLoadedRewardObj = mainChild.GetChild(13).gameObject;

        m_RewardGOUI = m_LoadedRewardObj.transform.GetChild(1).GetComponent<RewardGOUI>();
        m_VideoBtn   = m_RewardGOUI.GetComponent<RectTransform>();
        m_RewardGOUI.Init();

        m_NotLoadedVideoBtn  = m_NotLoadedRewardObj.transform.GetChild(1).GetComponent<RectTransform>();
        m_LoadingVideo = m_NotLoadedRewardObj.transform.GetChild(1).GetChild(0);

        var rewardObj = mainChild.GetChild(7);
        m_RewardObjClear = rewardObj.GetChild(1).GetComponent<RectTransform>();
		m_RewardPosY = m_RewardObjClear.anchoredPosition.y;

        m_StarParticles = new ParticleSystem[3];
        m_StarImgs      = new Image[3];

        var starObj = mainChild.GetChild(5);
        for (int i = 0; i < 3; i++) 
		{
            m_StarImgs[i] = starObj.GetChild(i).GetComponent<Image>();
            m_StarParticles[i] = 
			m_StarImgs[i].transform.GetChild(0).GetComponent<ParticleSystem>();
        }

        // The next button stays hidden until AfterShowRewardGO reveals it.
        m_NextBtn.gameObject.SetActive(false);
    }

	/// <summary>
	/// With isReshow false, the score counts up and the stars and clear image animate. With true,
	/// they are set to their final state at once. Both paths then restart the looping tweens and
	/// the reward polling.
	/// </summary>
	public void Show(int level, int score, int starCount, bool isReshow = false)
	{
		m_StageIndex.text = level.ToString();
        if (!isReshow)
		{
			// The count-up starts at three quarters of the final score using integer division, so
			// 1000 runs from 750 to 1000 over half a second, and 10 runs from 7.
			Tween tween = GeneralTween.TweenTextCountUp(m_Score, score * 3 / 4, score, duration:0.5f);
			GeneralTween.StartTween(tween);

			StartCoroutine(IE_ShowStarUI(starCount));

            m_ClearTween = GeneralTween.TweeningClear(m_ClearImg);
        }
        else
        {
			m_Score.text = score.ToString();

            // Only the first starCount stars are unlocked here, and the others keep whatever
            // sprite they had, so ResetStatStar is what clears stars left from an earlier result.
            for (int i = 0; i < starCount; i++) 
            {
                m_StarImgs[i].sprite = m_StarUnlock;
            }

            m_ClearImg.transform.localScale = Vector3.one;
        }
        m_ButtonTween = GeneralTween.TweeningButton(m_VideoBtn, Vector3.one);

		m_RewardTween = GeneralTween.TweeningReward(m_RewardObjClear, m_RewardPosY);

		m_RewardGOUI.StartLightEffect();

        // Hidden again on every Show, reshows included, until AfterShowRewardGO ends the reward
        // flow.
        m_NextBtn.gameObject.SetActive(false);
        BetterCoroutines.Start(IE_CheckingReward());
    }

	IEnumerator IE_ShowStarUI(int starCount)
	{
		// One wait object is reused for every star, giving 0.3 seconds of scaled time between
		// stars, so the third star starts 0.6 seconds after the first.
		var delayParticle = new WaitForSeconds(0.3f);
		for (int i = 0; i < starCount; i++) 
		{
			m_StarParticles[i].Play();
			m_StarImgs[i].sprite = m_StarUnlock;
			GeneralTween.TweeningStarClear(m_StarImgs[i].gameObject.transform);
			yield return delayParticle;
		}
	}

	/// <summary>
	/// Kills whichever tracked tweens have been created and stops the reward light effect. The
	/// score count-up and star tweens are not tracked here.
	/// </summary>
	public void StopAllTween()
	{
		if (m_ButtonTween != null)
		{
			m_ButtonTween.Kill();
		}

        if (m_ButtonTween2 != null)
        {
            m_ButtonTween2.Kill();
        }

        if (m_RewardTween != null)
		{
			m_RewardTween.Kill();
		}

        if (m_ClearTween != null)
        {
            m_ClearTween.Kill();
        }
		
		m_RewardGOUI.StopLightEffect();
    }

	public void UpdateRuby(int value)
	{
        // Falls back to the same child path Init uses, so the ruby text can be updated before Init
        // has run.
        if (m_Ruby == null) m_Ruby = transform.GetChild(0).GetChild(3).GetChild(1).GetComponent<Text>();
		m_Ruby.text = RubyFormat.GetRubyFormat(value);
    }

	public void ResetStatStar()
	{
		for (int i = 0; i < m_StarImgs.Length; i++)
		{
			m_StarImgs[i].sprite = m_StarLock;
		} 
	} 

    public void ShowRemoveAdsBtn(bool isShow)
    {
        m_RemoveAds.SetActive(isShow);
    }

    IEnumerator IE_CheckingReward()
    {
        ShowLoadedRewardObj(false);
        // A reshow stops the spinner an earlier Show started before its handle is replaced.
        BetterCoroutines.Stop(m_LoadingCorou);
        m_LoadingCorou = BetterCoroutines.Start(IE_Loading());
        // Checks once per real-time second, so time scale does not slow the check, and the loaded
        // object can appear up to a second after the video becomes ready.
        while (!ServicesManager.Instance.IsRewardLoaded())
        {
            yield return BetterCoroutines.WaitForSecondsRealtime(1);
        }
        BetterCoroutines.Stop(m_LoadingCorou);

        ShowLoadedRewardObj(true);
    }

    IEnumerator IE_Loading()
    {
        // Each step rotates the icon by 0.02 × 200 = 4 degrees around z, which comes to about 200
        // degrees per second at a 0.02-second step.
        var time = 0.02f;

        while (true)
        {
            m_LoadingVideo.Rotate(time * 200 * Vector3.forward);
            yield return BetterCoroutines.WaitForSeconds(time, true);
        }
    }

    /// <summary>
    /// True shows the reward button, and false shows the placeholder with the spinner.
    /// </summary>
    public void ShowLoadedRewardObj(bool isLoaded)
    {
        m_NotLoadedRewardObj.SetActive(!isLoaded);
        m_LoadedRewardObj.SetActive(isLoaded);
    }

    /// <summary>
    /// Ends the reward flow by hiding both reward objects and showing the next button.
    /// </summary>
    public void AfterShowRewardGO()
    {
        m_NotLoadedRewardObj.SetActive(false);
        m_LoadedRewardObj.SetActive(false);
        m_NextBtn.gameObject.SetActive(true);
    }

    public void SetReward(EVROVIA.RewardType type, int amount)
    {
        m_RewardGOUI.SetReward(type, amount);
    }
}
