/*
 * Flashing warning overlay. Init reads timing and colours from a config and caches the triangle
 * images and background from the first two children. StartEffect activates the object and loops a
 * coroutine that lights the triangles one by one as the background fades in, then dims them as it
 * fades out, until StopEffect.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WarningEffect : MonoBehaviour
{
	GameObject m_WarningTriangles;
	GameObject m_WaningBG;
	RawImage[] m_TrianglesImg;
	RawImage m_BgImg;

	Coroutine m_EffectCorou;
	bool m_IsInit;

	WaitForSeconds m_TimeWave;
	Color m_ColorTriangle;
	Color m_BGColor;

	bool m_IsShowingEffect;

	public void Init(WarningConfig config)
	{
		// Later calls are ignored, so a second config has no effect.
		if (m_IsInit)
			return;

		m_IsInit = true;

		m_TimeWave = new WaitForSeconds(config.TimeWave);
		m_ColorTriangle = config.WarningColor;
		m_BGColor = config.BGColor;

		m_WarningTriangles = transform.GetChild(0).gameObject;
		m_WaningBG = transform.GetChild(1).gameObject;

		m_BgImg = m_WaningBG.GetComponent<RawImage>();

		m_TrianglesImg = new RawImage[m_WarningTriangles.transform.childCount];

		for (int i = 0; i < m_TrianglesImg.Length; i++)
		{
			var child = m_WarningTriangles.transform.GetChild(i);
			m_TrianglesImg[i] = child.GetComponent<RawImage>();
			m_TrianglesImg[i].color = m_ColorTriangle;
		}
	}

	public void StartEffect()
	{
		// Repeated starts are ignored until StopEffect clears the flag.
		if (m_IsShowingEffect)
			return;

		m_IsShowingEffect = true;
		gameObject.SetActive(true);
		m_EffectCorou = StartCoroutine(IE_Effect());
	}

	public void StopEffect()
	{
		if (m_EffectCorou != null)
			StopCoroutine(m_EffectCorou);
		gameObject.SetActive(false);
		m_IsShowingEffect = false;
	}

	IEnumerator IE_Effect()
	{
		var offColor = m_ColorTriangle;
		// Dimmed triangles keep the warning colour at alpha 50 of 255.
		offColor.a = 50f / 255f;
		var offBGColor = m_BGColor;
		offBGColor.a = 0f;
		int len = m_TrianglesImg.Length;

		while (true)
		{
			for (int i = 0; i < len; i++)
			{
				m_TrianglesImg[i].color = m_ColorTriangle;
				// Background alpha rises by 1/len per triangle, going from 0 to 1 over one pass:
				// with four triangles it goes 0.25, 0.5, 0.75, 1, then falls back to 0 in the
				// dimming pass.
				offBGColor.a += 1f / len;
				m_BgImg.color = offBGColor;
				yield return m_TimeWave;
			}
			yield return m_TimeWave;
			for (int i = 0; i < len; i++)
			{
				m_TrianglesImg[i].color = offColor;
				offBGColor.a -= 1f / len;
				m_BgImg.color = offBGColor;
				yield return m_TimeWave;
			}
		}
	}
}
