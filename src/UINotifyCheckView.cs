/*
 * Shows a brief notice that slides up from y -80 to 175 with its info text, stays 2 seconds, then
 * slides back down, taking 0.3 s each way. info must be set before Open, because Open copies it
 * into the label. Close tells GUIController the notice is gone.
 */
using UnityEngine;

public class UINotifyCheckView : UIBase 
{
    public UILabel infoLab;
    public string info;
    private void Awake()
    {
        Init();
    }
    public UINotifyCheckView()
    {

    }
    public override void Open()
    {
        base.Open();
        infoLab.text = info;
        MoveIn(bodyObject);
    }
    public override void Close()
    {
        base.Close();
        GUIController.Instance.OnNotifyClose();
    }
    private void WaitForMoveOut()
    {
        MoveOut(bodyObject);
    }
    public override void MoveIn(GameObject target)
    {
        TweenPosition posTween = target.AddComponent<TweenPosition>() as TweenPosition;
        // The body's current z is kept, and x is pinned to 0.
        posTween.from = new Vector3(0, -80, target.transform.localPosition.z);
        posTween.to = new Vector3(0, 175, target.transform.localPosition.z);
        posTween.duration = 0.3f;
        posTween.onFinished += OnMoveInFinish;
    }

    public override void MoveOut(GameObject target)
    {
        TweenPosition posTween = target.AddComponent<TweenPosition>() as TweenPosition;
        posTween.to = new Vector3(0, -80, target.transform.localPosition.z);
        posTween.from = new Vector3(0, 175, target.transform.localPosition.z);
        posTween.duration = 0.3f;
        posTween.onFinished += OnMoveOutFinish;
    }
    protected override void OnMoveInFinish(UITweener tweener)
    {
        base.OnMoveInFinish(tweener);
        // Schedules the slide-out 2 seconds after the slide-in ends.
        Invoke("WaitForMoveOut", 2f);
    }
}
