/*
 * Plays a boss warning for monsterId. Four lines slide in one after another from fixed start
 * points while the background alpha flickers. Then the chassis appears, the ring starts rotating,
 * and the whole object destroys itself 3 s later. The flicker and ring loops restart from their
 * own finish handlers, each destroying the finished tween and adding a new one, so they stop only
 * when the object goes.
 */
using UnityEngine;

public class UIBossWarningView : UIBase
{
    #region param

    public int monsterId;

    public GameObject line1Object;
    public GameObject line2Object;
    public GameObject line3Object;
    public GameObject line4Object;
    public GameObject backgroundObject;
    public GameObject chassisObject;
    public GameObject ringObject;
    public GameObject iconObject;

    #endregion

    #region unity

    void Awake()
    {
        Init();
    }

    #endregion

    #region UIBase

    public override void Init()
    {
        base.Init();

        // The lines and the chassis start hidden, and each is shown just as its turn comes.
        line1Object.SetActive(false);
        line2Object.SetActive(false);
        line3Object.SetActive(false);
        line4Object.SetActive(false);
        chassisObject.SetActive(false);

        iconObject.GetComponent<UISprite>().spriteName = monsterId.ToString();
        BackgroundSFlickerDisappear(null);
        LineMove();
    }

    #endregion

    #region move

    private void LineMove()
    {
        line1Object.SetActive(true);
        TweenPosition tween1 = line1Object.AddComponent<TweenPosition>();
        tween1.from = new Vector3(-564, -304, 0);
        // The end point is the line's laid-out position, read before the tween is added, so each
        // line flies from its start point to where it was placed. At 0.3 s per line, the chassis
        // appears about 1.2 s after Init.
        tween1.to = line1Object.transform.localPosition;
        tween1.duration = 0.3f;
        tween1.onFinished = OnLine1Finish;
    }

    private void OnLine1Finish(UITweener tweener)
    {
        Destroy(tweener);

        line2Object.SetActive(true);
        TweenPosition tween2 = line2Object.AddComponent<TweenPosition>();
        tween2.from = new Vector3(649, -336, 0);
        tween2.to = line2Object.transform.localPosition;
        tween2.duration = 0.3f;
        tween2.onFinished = OnLine2Finish;
    }

    private void OnLine2Finish(UITweener tweener)
    {
        Destroy(tweener);

        line3Object.SetActive(true);
        TweenPosition tween3 = line3Object.AddComponent<TweenPosition>();
        tween3.from = new Vector3(-561, 271, 0);
        tween3.to = line3Object.transform.localPosition;
        tween3.duration = 0.3f;
        tween3.onFinished = OnLine3Finish;
    }

    private void OnLine3Finish(UITweener tweener)
    {
        Destroy(tweener);

        line4Object.SetActive(true);
        TweenPosition tween4 = line4Object.AddComponent<TweenPosition>();
        tween4.from = new Vector3(584, 273, 0);
        tween4.to = line4Object.transform.localPosition;
        tween4.duration = 0.3f;
        tween4.onFinished = OnLine4Finish;
    }

    private void OnLine4Finish(UITweener tweener)
    {
        Destroy(tweener);

        chassisObject.SetActive(true);
        RingRotation(null);
        // Removal is delayed 3 s, and it also ends the flicker and ring loops.
        Destroy(gameObject, 3);
    }

    #endregion

    #region effect

    private void BackgroundSFlickerDisappear(UITweener tweener)
    {
        Destroy(tweener);

        TweenAlpha alpha = backgroundObject.AddComponent<TweenAlpha>();
        // Alpha ping-pongs between 0.5 and 0.3. No duration is set, so the tween's default is
        // used.
        alpha.from = 0.5f;
        alpha.to = 0.3f;
        alpha.onFinished = BackgroundSFlickerAppear;
    }

    private void BackgroundSFlickerAppear(UITweener tweener)
    {
        Destroy(tweener);

        TweenAlpha alpha = backgroundObject.AddComponent<TweenAlpha>();
        alpha.to = 0.5f;
        alpha.from = 0.3f;
        alpha.onFinished = BackgroundSFlickerDisappear;
    }

    private void RingRotation(UITweener tweener)
    {
        Destroy(tweener);

        TweenRotation tween = ringObject.AddComponent<TweenRotation>();
        tween.to = new Vector3(0, 0, 180);
        tween.duration = 2.5f;
        tween.onFinished = RingRotation;
    }
    #endregion
}
