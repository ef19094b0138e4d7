/*
 * Switches the scene between a VR layout and a normal layout by toggling two object groups, then
 * runs the caller's callback once the switch is done. It also shows a timed control-choice panel
 * and, on first set-up, asks AdmobController to load a full-screen ad. The static _instance is
 * found lazily through Instance(). isModeVR starts true, so a first SwitchToVR call only runs its
 * callback.
 */
using System.Collections;
using System.Collections.Generic;
using VelnoLia.TunnelRush;
using UnityEngine;
using UnityEngine.UI;

public class SetToModeVR : MonoBehaviour
{
    public delegate void NormalDelegate();
    /// <summary>
    /// Static, so the ad load in Init happens once per run, even if the object is created again.
    /// </summary>
    private static bool isInit = false;
    private static SetToModeVR _instance = null;

    public Image imageInfo;
    public Text textInfo;
    public int timeDelay = 5;
    public int timeChoose = 3;
    public GameObject[] normalModeObjs;
    public GameObject[] vrModeObjs;

    public GameObject ChooseControl;

    private Coroutine chooseControlCoroutine;
    private bool isModeVR = true;
    public static SetToModeVR Instance()
    {
        if (_instance == null)
        {
            _instance = FindObjectOfType<SetToModeVR>();
            // Init is guarded by isInit, so calling it here and again from Start still loads the
            // ad only once.
            _instance.Init();
        }
        return _instance;
    }

    void Start()
    {
        Init();
    }

    private void Init()
    {
        if (!isInit)
        {
            isInit = true;
            AdmobController.Instance().LoadFullAd();
        }
    }
    public bool GetIsModeVR()
    {
        return isModeVR;
    }

    void OnVRBackButton()
    {
        // The full-screen ad appears only while ads are on. The return from VR happens
        // either way.
        if (!GameManager.Instance.isNoAds)
        {
            Debug.Log("Show admob");
            AdmobController.Instance().ShowFullAd();
        }
        GameManager.Instance.BackFromVR();
    }

    public void SwitchToVR(NormalDelegate callback)
    {
        // Already in the requested mode: the callback runs at once, with no toggling and no wait.
        if (isModeVR)
        {
            callback();
            return;
        }
        StartCoroutine(IESwitchToVR(callback));
    }

    IEnumerator IESwitchToVR(NormalDelegate callback)
    {

        for (int i = 0; i < vrModeObjs.Length; i++)
        {
            vrModeObjs[i].SetActive(true);
        }
        for (int i = 0; i < normalModeObjs.Length; i++)
        {
            normalModeObjs[i].SetActive(false);
        }

        isModeVR = true;
        imageInfo.gameObject.SetActive(true);
        textInfo.gameObject.SetActive(true);

        // The info image and text stay visible for timeDelay whole seconds (5 by default) before
        // the callback runs.
        yield return new WaitForSeconds(timeDelay);
        imageInfo.gameObject.SetActive(false);
        textInfo.gameObject.SetActive(false);
        callback();
    }

    public void SwitchToNormal(NormalDelegate callback)
    {
        if (!isModeVR)
        {
            callback();
            return;
        }
        StartCoroutine(IESwitchToNormal(callback));

    }

    IEnumerator IESwitchToNormal(NormalDelegate callback)
    {

        for (int i = 0; i < normalModeObjs.Length; i++)
        {
            normalModeObjs[i].SetActive(true);
        }
        for (int i = 0; i < vrModeObjs.Length; i++)
        {
            vrModeObjs[i].SetActive(false);
        }
        isModeVR = false;

        // Unlike the VR switch, no info is shown and the callback follows after only 0.1 s.
        yield return new WaitForSeconds(0.1f);
        callback();
    }

    IEnumerator IEChooseControl(NormalDelegate callback)
    {
        ChooseControl.SetActive(true);
        // GetComponentInParent searches the ChooseControl object itself and then its parents. The
        // current control setting is preselected before the countdown.
        ChooseControl.GetComponentInParent<ChooseControl>().StartTimeCount();
        if (GameManager.Instance.isTouchControl)
        {
            ChooseControl.GetComponentInParent<ChooseControl>().ChooseTouch();
        }
        else
        {
            ChooseControl.GetComponentInParent<ChooseControl>().ChooseAcce();
        }

        yield return new WaitForSeconds(timeChoose);

        ChooseControl.SetActive(false);
        callback();
    }

    public void GoToChooseControl(NormalDelegate callback)
    {
        chooseControlCoroutine = StartCoroutine(IEChooseControl(callback));
    }

    public void StopChoose(NormalDelegate callback)
    {
        // Cuts short the countdown started by GoToChooseControl and runs the callback at once
        // instead of after timeChoose seconds.
        StopCoroutine(chooseControlCoroutine);
        ChooseControl.SetActive(false);
        callback();
    }

}
