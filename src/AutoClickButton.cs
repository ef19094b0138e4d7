/*
 * Presses a UI button by itself after a delay, so a screen can move on without input; the press is
 * skipped when a condition set through SetCondition returns false. Active restarts the countdown.
 * DeActive cancels any pending press and blocks Active for deActiveTime seconds, using a second
 * coroutine that owns the isDeActive flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AutoClickButton : MonoBehaviour
{
    public delegate bool ConditionDelegate();
    public Button button;
    public float delayTime;
    public bool isAutoFromStart;
    public float deActiveTime = 1f;

    private bool isDeActive;

    private Coroutine coroutine;
    private Coroutine corDeActive;

    private ConditionDelegate conditionClick;
    // Use this for initialization
    void Start()
    {
        if (isAutoFromStart)
        {
            coroutine = StartCoroutine(IEAutoClick());
        }
    }

    public void Active()
    {
        if (isDeActive)
            return;

        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
        // Stopping first makes repeated calls reset the timer: with delayTime 2, calls at 0 s and
        // 1.5 s give a single press at 3.5 s.
        coroutine = StartCoroutine(IEAutoClick());
    }

    public void SetCondition(ConditionDelegate func)
    {
        conditionClick = func;
    }

    public void DeActive()
    {
        if (corDeActive != null)
        {
            StopCoroutine(corDeActive);
        }
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
        corDeActive = StartCoroutine(IEKeepDeActive());
    }

    IEnumerator IEKeepDeActive()
    {
        isDeActive = true;
        yield return new WaitForSeconds(deActiveTime);
        isDeActive = false;
    }

    IEnumerator IEAutoClick()
    {
        yield return new WaitForSeconds(delayTime);
        if (conditionClick != null)
        {
            if (conditionClick())
            {
                button.onClick.Invoke();
            }
        }
        else
        {
            button.onClick.Invoke();
        }

    }

}
