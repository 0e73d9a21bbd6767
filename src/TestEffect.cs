/*
 * Animates two fill images back and forth forever. A coroutine raises their shared fill amount
 * clockwise until it passes 0.5, then lowers it counter-clockwise until it drops below zero, and
 * repeats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class TestEffect : MonoBehaviour
{
    public Image img1;
    public Image img2;

    private void Start()
    {
        StartCoroutine(IE_Effect());
    }
    IEnumerator IE_Effect()
    {
        StartShow(true);

        float fillAmount = 0;
        bool isShow = true;
        while (true)
        {
            if (fillAmount > 0.5f)
            {
                StartShow(false);
                isShow = false;
            }
            if (fillAmount < 0)
            {
                StartShow(true);
                isShow = true;
            }

            // The step is one third per second, so each half sweep takes about 1.5 seconds. The
            // checks run before the step, so the value can pass 0.5 or drop below 0 by one frame's
            // step.
            if(isShow)
                fillAmount += Time.deltaTime / 3;
            else
                fillAmount -= Time.deltaTime / 3;

            SetShow(fillAmount);
            yield return null;
        }
    }
    public void StartShow(bool isShow)
    {
        img1.fillClockwise = isShow;
        img2.fillClockwise = isShow;
    }
    public void SetShow(float fillAmount)
    {
        img1.fillAmount = fillAmount;
        img2.fillAmount = fillAmount;
    }
}
