/*
 * Start-up cover screen. Until the player taps, a "touch" prompt blinks. The tap swaps in a
 * loading panel, fires tapStartCallBack and starts the animated "Loading" dots. Each frame, Update
 * moves the progress bar toward Entrance.loadingProgress and slides and spins a coin along the
 * bar. Ready raises that target to 0.7 and fires loadCompleteCallBack. When the bar is full,
 * OnSliderChange swaps the boss sprite, slides the cover out and destroys it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UICoverView : UIBase
{
    public GUIController.BtnCallBack tapStartCallBack;

    public GUIController.BtnCallBack loadCompleteCallBack;

    public GameObject backgroundObject;

    public GameObject touchObject;

    public GameObject panelObject;

    public GameObject progressObject;

    public GameObject coinObject;

    public UISprite bossSprite;

    public UILabel tipsLab;

    public UISlider progress;

    public UILabel loadingLab;

    protected override void Update()
    {
        base.Update();
        // The bar only moves forward, by up to a third per second, and stops at the target. From 0
        // it needs at least 2.1 seconds to reach 0.7.
        if (this.progress.sliderValue < 1f && this.progress.sliderValue < Entrance.loadingProgress)
        {
            this.progress.sliderValue += Time.deltaTime / 3f;
            if (this.progress.sliderValue > Entrance.loadingProgress)
            {
                this.progress.sliderValue = Entrance.loadingProgress;
            }
            // The coin goes from x=-255 at empty to x=185 at full and turns two full circles. At
            // 0.5 it is at x=-35, turned -360 degrees.
            this.coinObject.transform.localPosition = new Vector3(-255f + 440f * this.progress.sliderValue, this.coinObject.transform.localPosition.y, this.coinObject.transform.localPosition.z);
            this.coinObject.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -720f * this.progress.sliderValue));
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
    public override void Init()
    {
        base.Init();
        // Starts the blink loop: the appear and disappear handlers each destroy the finished tween
        // and add the opposite one, alternating once per second.
        this.OnAlphaAppear(null);
        this.backgroundObject.SetActive(true);
        this.touchObject.SetActive(true);
        this.panelObject.SetActive(false);
        base.AddButtonMessage(this.backgroundObject, "OnStartGameTap");
        if (GameConfig.tipsList != null && GameConfig.tipsList.Count > 0)
        {
            IList<TipsVO> tipsList = GameConfig.tipsList;
            // One tip is picked at random; with no tips, the label keeps its prefab text.
            this.tipsLab.text = tipsList[UnityEngine.Random.Range(0, tipsList.Count)].Info;
        }
    }
    protected override void OnMoveOutFinish(UITweener tweener)
    {
        base.OnMoveOutFinish(tweener);
        GUIController.Instance.OnCoverClose();
        base.SendEvent("cover_disappear");
    }
    public void Ready()
    {
        Entrance.loadingProgress = 0.7f;
        if (this.loadCompleteCallBack != null)
        {
            this.loadCompleteCallBack(null);
        }
    }
    private void OnStartGameTap()
    {
        // The button is unhooked first, so a second tap cannot start the callback or the coroutine
        // again.
        base.RemoveButtonMessage(this.backgroundObject);
        this.touchObject.SetActive(false);
        this.backgroundObject.SetActive(false);
        this.panelObject.SetActive(true);
        if (this.tapStartCallBack != null)
        {
            this.tapStartCallBack(null);
        }
        base.StartCoroutine("LoadingAnimation");
    }
    private void OnSliderChange()
    {
        // Runs only at exactly 1. The cover slides out after 0.5 seconds and the object is
        // destroyed after 1 second.
        if (this.progress.sliderValue == 1f)
        {
            this.coinObject.SetActive(false);
            this.bossSprite.spriteName = "Boss2";
            base.Invoke("MoveOut", 0.5f);
            UnityEngine.Object.Destroy(base.gameObject, 1f);
        }
    }
    private void OnLoadingCompleted()
    {
        this.MoveOut();
    }
    private void OnAlphaDisappear(UITweener tweener)
    {
        UnityEngine.Object.Destroy(tweener);
        TweenAlpha tweenAlpha = this.touchObject.AddComponent<TweenAlpha>();
        tweenAlpha.from = 0f;
        tweenAlpha.to = 1f;
        tweenAlpha.duration = 1f;
        tweenAlpha.onFinished += new UITweener.OnFinished(this.OnAlphaAppear);
    }
    private void OnAlphaAppear(UITweener tweener)
    {
        UnityEngine.Object.Destroy(tweener);
        TweenAlpha tweenAlpha = this.touchObject.AddComponent<TweenAlpha>();
        tweenAlpha.from = 1f;
        tweenAlpha.to = 0f;
        tweenAlpha.duration = 1f;
        tweenAlpha.onFinished += new UITweener.OnFinished(this.OnAlphaDisappear);
    }
    private IEnumerator LoadingAnimation()
    {
        // The count goes up before it is shown, so the text cycles "Loading..", "Loading...",
        // "Loading." every 0.4 seconds until the bar is full.
        int dotCount = 1;
        while (progress.sliderValue < 1f)
        {
            dotCount++;
            if (dotCount > 3)
            {
                dotCount = 1;
            }
            string info = "Loading";
            for (int i = 0; i < dotCount; i++)
            {
                info += ".";
            }
            loadingLab.text = info;
            yield return new WaitForSeconds(0.4f);
        }
    }
}
