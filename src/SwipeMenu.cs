/*
 * Drives a swipeable tab strip. A drag gesture moves the selected index MinTabIndex by at most one
 * and reports it to the screen controller. On each frame without a drag, the content panel, a
 * moving highlight and the line rects ease toward the positions for that index. Init, SetBotTab
 * and SetLine must all have run before the first Update with IsDragging false, because Update
 * reads the arrays they fill.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SwipeMenu : MonoBehaviour
{
	[SerializeField] RectTransform m_ContentPanel;
	[SerializeField] RectTransform[] m_Tabs;
	[SerializeField] RectTransform m_Center;
	[SerializeField] RectTransform[] m_Lines;

	float[] m_TabsPos;

	public bool IsDragging;

	float m_TabDistance;
	float m_SizeTab;
	int m_TabLength;
	public int MinTabIndex = 2;
	IChooseSwipeTab m_ScreenController;

	Vector2 startPos, m_MinPos, m_MaxPos;

	Vector2[] m_BigTabIconPos;
	RectTransform m_BigTabMove;
	Vector2[,] m_LinePos;
	RectTransform[] m_LineRect;

	const float SPEED = 8f;

	public void SetBotTab(RectTransform bigTabMove, Vector2[] bigTabPos)
	{
		m_BigTabMove = bigTabMove;
		m_BigTabIconPos = bigTabPos;
	}

	public void SetLine(RectTransform[] lineRect, Vector2[,] linePos)
	{
		m_LineRect = lineRect;
		m_LinePos = linePos;
	}

	/// <summary>
	/// Lays tabs out one tab width apart, centred on the middle index: five tabs of width 100 go to
	/// -200, -100, 0, 100, 200. At least two tabs are needed, since m_Tabs[1] is read.
	/// </summary>
	public void Init(IChooseSwipeTab screenController)
	{
		m_ScreenController = screenController;
		m_SizeTab = m_Tabs[0].rect.width;
		m_TabLength = m_Tabs.Length;
		m_TabsPos = new float[m_TabLength];

		m_TabDistance = Mathf.Abs(m_Tabs[0].anchoredPosition.x - m_Tabs[1].anchoredPosition.x);

		for (int i = 0; i < m_TabLength; i++)
		{
			if (m_Tabs[i] != null)
			{
				m_TabsPos[i] = m_SizeTab * (i - m_TabLength / 2);
				m_Tabs[i].anchoredPosition = new Vector3(m_TabsPos[i], 0f);
			}
		}
		for(int i = 0; i < m_Lines.Length; i++)
		{
			Vector2 pos = m_Lines[i].anchoredPosition;
			// Lines start at -1.5 tab widths and step by one tab width: width 100 gives -150, -50,
			// 50, 150.
			pos.x = -1.5f * m_SizeTab + i * m_SizeTab;
			m_Lines[i].anchoredPosition = pos;
		}

		// Drag limits are the first and last tab positions, offset by the panel's position at Init
		// time.
		m_MinPos = m_Tabs[0].anchoredPosition + m_ContentPanel.anchoredPosition;
		m_MaxPos = m_Tabs[m_TabLength - 1].anchoredPosition + m_ContentPanel.anchoredPosition;
	}

	void Update()
	{
		if (!IsDragging)
		{
			// The panel moves to the negative of the tab's position, so the selected tab ends at
			// the panel origin. Lerp with deltaTime*SPEED covers about 13% of the remaining gap
			// per frame at 60 fps, and snaps once that factor reaches 1.
			LerpToTab(-m_TabsPos[MinTabIndex]);
			LerpMoveBigTab(m_BigTabIconPos[MinTabIndex]);
			LerpLine(MinTabIndex);
		}
	}

	public void StartDrag(BaseEventData eventData)
	{
		IsDragging = true;

		var data = (PointerEventData)eventData;
		startPos = data.position;
	}

	public void StopDrag(BaseEventData eventData)
	{
		var data = (PointerEventData)eventData;
		var stopPos = data.position;
		var distance = startPos - stopPos;
		// Scales the drag to a screen 159 units wide, so the 15-unit threshold is independent of
		// resolution: on a 1080-pixel-wide screen a drag must exceed about 102 pixels.
		distance = distance * 159 / Screen.width;

		if (Mathf.Abs(distance.x) > 15)
		{
			//delta < 0   -> < tab index
			//delta >=  0 -> > tab index
			if (distance.x < 0)
			{
				// A drag to the right gives a negative distance and selects the previous tab,
				// clamped at 0.
				MinTabIndex--;
				if (MinTabIndex < 0)
					MinTabIndex = 0;
			}
			else if (distance.x > 0)
			{
				// A drag to the left selects the next tab; the upper bound is fixed at 4, not
				// derived from m_TabLength.
				MinTabIndex++;
				if (MinTabIndex > 4)
					MinTabIndex = 4;
			}
		}
		// The controller is told the index even when the drag was too short to change it.
		m_ScreenController.ChooseTabBySwipeIndex(MinTabIndex);
		IsDragging = false;
	}

	public void OnDrag(BaseEventData eventData)
	{
		// A panel past either limit is snapped to that limit, y included, and IsDragging is then
		// left unchanged.
		if (m_ContentPanel.anchoredPosition.x > m_MaxPos.x)
		{
			m_ContentPanel.anchoredPosition = m_MaxPos;
			return;
		}

		if (m_ContentPanel.anchoredPosition.x < m_MinPos.x)
		{
			m_ContentPanel.anchoredPosition = m_MinPos;
			return;
		}

		IsDragging = true;
	}

	void LerpToTab(float position)
	{
		float newX = Mathf.Lerp(m_ContentPanel.anchoredPosition.x, position, Time.deltaTime * SPEED);
		Vector2 newPos = new Vector2(newX, m_ContentPanel.anchoredPosition.y);
		m_ContentPanel.anchoredPosition = newPos;
	}

	void LerpMoveBigTab(Vector2 position)
	{
		Vector2 newPos = Vector2.Lerp(m_BigTabMove.anchoredPosition, position, Time.deltaTime * SPEED);
		m_BigTabMove.anchoredPosition = newPos;
	}

	void LerpLine(int index)
	{
		for(int i = 0; i < m_LineRect.Length; i++)
		{
			Vector2 pos = Vector2.Lerp(m_LineRect[i].anchoredPosition, m_LinePos[index, i], Time.deltaTime * SPEED);
			m_LineRect[i].anchoredPosition = pos;
		}
	}

	/// <summary>
	/// Sets the selected index directly, without a range check; Update eases to it while no drag is
	/// in progress.
	/// </summary>
	public void SetMixTabIndex(int index)
	{
		MinTabIndex = index;
	}
}
