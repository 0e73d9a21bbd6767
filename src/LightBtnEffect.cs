/*
 * Slides the first child across its parent as a repeating light sweep that ignores time scale.
 * Init computes start and end x outside the parent from the two widths, StartEffect loops the move
 * every three seconds, and StopEffect kills it.
 */
using Archon.SwissArmyLib.Coroutines;
using DG.Tweening;
using EVROVIA;
using UnityEngine;
using UnityEngine.UI;

public class LightBtnEffect : MonoBehaviour 
{
    private RectTransform m_ParentRT;
    private RectTransform m_ChildRT;

    private float m_Time = 3;
	private Ease m_EaseType;

	private Tween m_Tween;
    private Vector3 m_StartPos;

    private float m_StartPosX;
    private float m_EndPosX;

    public void Init()
    {
        m_ParentRT = GetComponent<RectTransform>();
        m_ChildRT  = transform.GetChild(0).GetComponent<RectTransform>();

        m_StartPos = m_ChildRT.anchoredPosition;

        var childWidth  = m_ChildRT.sizeDelta.x;
        var parenWidth  = m_ParentRT.sizeDelta.x;

		// Start and end sit one child width beyond each parent edge, so a parent of 200 and a
		// child of 40 give −140 and 140.
		m_StartPosX = parenWidth * (-0.5f)  - childWidth;
		m_EndPosX	= parenWidth * (0.5f)   + childWidth;

        m_StartPos.x = m_StartPosX;
    }

    public void StartEffect()
	{
        m_ChildRT.anchoredPosition = m_StartPos;
        m_Tween = 
		m_ChildRT.DOAnchorPosX(m_EndPosX, m_Time)
		.SetEase(m_EaseType)
		.SetRecyclable(false)
        .SetUpdate(true)
        .SetLoops(-1, LoopType.Restart);
    }

    public void StopEffect()
    {
        if (m_Tween != null)
        {
            // Kill(true) completes the tween before killing it, so the child is left at the end x.
            m_Tween.Kill(true);
        }
    }
}
