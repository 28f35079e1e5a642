/*
 * Base class for panels. Init places the panel at zIndex and can add a dimming cover. It also
 * wires closeObject to OnCloseTap, binds child anchors to the GUI camera and can give the panel
 * its own UIPanel. MoveIn and MoveOut add NGUI tweens chosen by animationType. Each tween's
 * finished handler destroys its tweener, and the end of a move-out calls Close, so subclasses put
 * their teardown in Close. Open, Close and UpdateData are empty hooks for subclasses.
 */
using UnityEngine;

/// <summary>
/// UI base.
/// </summary>
public class UIBase : UBehaviour
{
    #region public enum


    /// <summary>
    /// Animation type.
    /// </summary>
    public enum AnimationType
    {
        TopBottom,
        Pop,
        FadeIn,
    }
    #endregion

    #region public param

    /// <summary>
    /// The z index.
    /// </summary>
    public float zIndex;

    /// <summary>
    /// The body object.
    /// </summary>
    public GameObject bodyObject;

    /// <summary>
    /// The close object.
    /// </summary>
    public GameObject closeObject;

    /// <summary>
    /// The title lab.
    /// </summary>
    public UILabel titleLab;

    /// <summary>
    /// The independent panel.
    /// </summary>
    public bool independentPanel = false;

    /// <summary>
    /// The type of the animation.
    /// </summary>
    public AnimationType animationType = AnimationType.TopBottom;

    /// <summary>
    /// The cover layer.
    /// </summary>
    public bool coverLayer = true;

    /// <summary>
    /// The cover alpha.
    /// </summary>
    public float coverAlpha = 0.5f;

    #endregion

    #region public method

    /// <summary>
    /// Init this instance.
    /// </summary>
    public override void Init()
    {
        base.Init();

        z = zIndex;

        if (coverLayer)
        {
            CreateCover();
        }

        // When closeObject is clicked, UIButtonMessage sends the named method to this object by
        // name, so a subclass that overrides OnCloseTap receives the tap.
        if (closeObject != null)
        {
            AddButtonMessage(closeObject, "OnCloseTap");
        }

        // GetComponentsInChildren includes this object but by default skips inactive children.
        // Each anchor is tied to the GUI camera and its local offset is set to zero.
        UIAnchor[] anchors = gameObject.GetComponentsInChildren<UIAnchor>();

        foreach (UIAnchor uiAnchor in anchors)
        {
            uiAnchor.uiCamera = Global.GUICamera;
            uiAnchor.transform.localPosition = Vector3.zero;
        }

        if (independentPanel)
        {
            gameObject.AddComponent<UIPanel>();
        }
    }

    protected virtual void Update()
    {
        // Keeps the inherited localz equal to zIndex every frame, so changing zIndex at runtime
        // moves the panel in depth.
        if (localz != zIndex)
        {
            localz = zIndex;
        }
    }

    /// <summary>
    /// Adds the button message.
    /// </summary>
    protected virtual void AddButtonMessage(GameObject target, string method)
    {
        // Each call adds a new UIButtonMessage, while RemoveButtonMessage destroys only the one
        // GetComponent returns.
        UIButtonMessage btnObj = target.AddComponent<UIButtonMessage>();
        btnObj.target = gameObject;
        btnObj.functionName = method;
    }

    /// <summary>
    /// Removes the button message.
    /// </summary>
    /// <param name="target">Target.</param>
    protected virtual void RemoveButtonMessage(GameObject target)
    {
        UIButtonMessage btnObj = target.GetComponent<UIButtonMessage>();

        if (btnObj != null)
        {
            Destroy(btnObj);
        }
    }

    /// <summary>
    /// Raises the tweener end event.
    /// </summary>
    /// <param name="tweener">Tweener.</param>
    protected void OnTweenerEnd(UITweener tweener)
    {
        // Finished handler for tweens that need no follow-up. Removing the tweener leaves the
        // target free for the next move.
        Destroy(tweener);
    }

    #endregion

    #region MoveIn

    /// <summary>
    /// Moves in.
    /// </summary>
    /// <param name="target">Target.</param>
    public virtual void MoveIn(GameObject target)
    {
        switch (animationType)
        {
            // move from height to 0
            case AnimationType.TopBottom:
                {
                    // Slides from one screen height above down to y 0 in 0.4 s, keeping z at
                    // zIndex. The curve starts with a shallow slope and ends with a negative
                    // tangent, so the value passes 1 and settles back, a small bounce past the
                    // rest point.
                    TweenPosition tween = target.AddComponent<TweenPosition>();
                    tween.animationCurve = new AnimationCurve(new Keyframe(0.0f, 0.0f, 0.098f, 0.098f), new Keyframe(1.0f, 1.0f, -0.886f, -0.886f));
                    tween.from = new Vector3(0, Screen.height, zIndex);
                    tween.to = new Vector3(0, 0, zIndex);
                    tween.duration = 0.4f;
                    tween.onFinished += OnMoveInFinish;
                    break;
                }

            // pop
            case AnimationType.Pop:
                {

                    // Grows from 1% to full scale in 0.3 s on the same overshooting curve.
                    TweenScale tween = target.AddComponent<TweenScale>();
                    tween.animationCurve = new AnimationCurve(new Keyframe(0.0f, 0.0f, 0.098f, 0.098f), new Keyframe(1.0f, 1.0f, -0.886f, -0.886f));
                    tween.from = Vector3.one * 0.01f;
                    tween.to = Vector3.one;
                    tween.duration = 0.3f;
                    tween.onFinished += OnMoveInFinish;
                    break;
                }

            // fadein
            case AnimationType.FadeIn:
                {
                    // position
                    TweenPosition position = target.AddComponent<TweenPosition>();
                    // The position, body alpha and content alpha tweens run together. Only the 0.2
                    // s position tween calls OnMoveInFinish; both 0.4 s alpha tweens remove
                    // themselves through OnTweenerEnd.
                    position.from = new Vector3(-50, 200, zIndex);
                    position.to = new Vector3(0, 0, zIndex);
                    position.duration = 0.2f;
                    position.onFinished += OnMoveInFinish;

                    // body
                    TweenAlpha bodyAlpha = target.AddComponent<TweenAlpha>();
                    bodyAlpha.from = 0.0f;
                    bodyAlpha.to = 1.0f;
                    bodyAlpha.duration = 0.4f;
                    bodyAlpha.onFinished += OnTweenerEnd;

                    // content
                    UIPanel contentPanel = null;
                    // The content fade runs only when a Body/Content child with a UIPanel exists;
                    // otherwise it is skipped.
                    Transform contentTransform = target.transform.FindChild("Body/Content");

                    if (contentTransform != null)
                    {
                        contentPanel = contentTransform.GetComponent<UIPanel>();
                    }

                    if (contentPanel != null)
                    {
                        TweenAlpha contentAlpha = contentPanel.gameObject.AddComponent<TweenAlpha>();
                        contentAlpha.from = 0.0f;
                        contentAlpha.to = 1.0f;
                        contentAlpha.duration = 0.4f;
                        contentAlpha.onFinished += OnTweenerEnd;
                    }

                    break;
                }
        }
    }

    /// <summary>
    /// Moves in.
    /// </summary>
    public virtual void MoveIn()
    {
        // FadeIn always animates the whole panel. The other types move only bodyObject when it is
        // set, so parts outside it stay in place.
        GameObject target = gameObject;

        if (animationType != AnimationType.FadeIn && bodyObject != null)
        {
            target = bodyObject;
        }

        MoveIn(target);
    }

    /// <summary>
    /// Raises the move in finish event.
    /// </summary>
    /// <param name="tweener">Tweener.</param>
    protected virtual void OnMoveInFinish(UITweener tweener)
    {
        // Subclasses can override this to react once the panel has arrived; the base version only
        // removes the tweener.
        Destroy(tweener);
    }

    #endregion

    #region MoveOut

    /// <summary>
    /// Moves the out.
    /// </summary>
    /// <param name="target">Target.</param>
    public virtual void MoveOut(GameObject target)
    {
        switch (animationType)
        {
            // move from 0 to height
            case AnimationType.TopBottom:
                {
                    TweenPosition tween = target.AddComponent<TweenPosition>();
                    // Reverses MoveIn from 0 to Screen.height in 0.4 s. The start tangent of -1.1
                    // first dips below 0, a slight pull-back before the move, and the steep 2.33
                    // end tangent speeds it out.
                    tween.animationCurve = new AnimationCurve(new Keyframe(0.0f, 0.0f, -1.1f, -1.1f), new Keyframe(1.0f, 1.0f, 2.33f, 2.33f));
                    tween.to = new Vector3(0, Screen.height, zIndex);
                    tween.from = new Vector3(0, 0, zIndex);
                    tween.duration = 0.4f;
                    tween.onFinished += OnMoveOutFinish;
                    break;
                }

                // pop
            case AnimationType.Pop:
                {

                    TweenScale tween = target.AddComponent<TweenScale>();
                    tween.animationCurve = new AnimationCurve(new Keyframe(0.0f, 0.0f, -1.1f, -1.1f), new Keyframe(1.0f, 1.0f, 2.33f, 2.33f));
                    // Shrinks from full scale to 1% in 0.3 s on the same pull-back curve.
                    tween.to = Vector3.one * 0.01f;
                    tween.from = Vector3.one;
                    tween.duration = 0.3f;
                    tween.onFinished += OnMoveOutFinish;
                    break;
                }

            case AnimationType.FadeIn:
                {
                    // position
                    TweenPosition position = target.AddComponent<TweenPosition>();
                    position.to = new Vector3(-50, 200, zIndex);
                    // Starts from the target's current z rather than zIndex. All three tweens here
                    // last 0.2 s, so the fade and the move end together.
                    position.from = new Vector3(0, 0, target.transform.localPosition.z);

                    position.duration = 0.2f;
                    position.onFinished += OnMoveOutFinish;

                    // body
                    TweenAlpha bodyAlpha = target.AddComponent<TweenAlpha>();
                    bodyAlpha.to = 0.0f;
                    bodyAlpha.from = 1.0f;
                    bodyAlpha.duration = 0.2f;
                    bodyAlpha.onFinished += OnTweenerEnd;

                    // content
                    UIPanel contentPanel = null;
                    Transform contentTransform = target.transform.FindChild("Body/Content");

                    if (contentTransform != null)
                    {
                        contentPanel = contentTransform.GetComponent<UIPanel>();
                    }

                    if (contentPanel != null)
                    {
                        TweenAlpha contentAlpha = contentPanel.gameObject.AddComponent<TweenAlpha>();
                        contentAlpha.from = 1.0f;
                        contentAlpha.to = 0.0f;
                        contentAlpha.duration = 0.2f;
                        contentAlpha.onFinished += OnTweenerEnd;
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Moves the out.
    /// </summary>
    public virtual void MoveOut()
    {
        GameObject target = gameObject;

        if (animationType != AnimationType.FadeIn && bodyObject != null)
        {
            target = bodyObject;
        }

        MoveOut(target);
    }

    /// <summary>
    /// Raises the move out finish event.
    /// </summary>
    /// <param name="tweener">Tweener.</param>
    protected virtual void OnMoveOutFinish(UITweener tweener)
    {
        Destroy(tweener);
        // Close runs once per move-out, from the position or scale tween, never from the alpha
        // tweens.
        Close();
    }

    /// <summary>
    /// Raises the close tap event.
    /// </summary>
    public virtual void OnCloseTap()
    {
        // Plays only the close sound. Subclasses call this and then start their own move-out or
        // teardown.
        UnityFactory.Audio("2_close");
    }

    #endregion

    #region cover

    /// <summary>
    /// Creates the cover.
    /// </summary>
    private void CreateCover()
    {
        // Loads the cover prefab by resource path, parents it 5 units along local z and scales it
        // to 2048 by 2048. It shares this object's layer so the same camera draws it, and its
        // alpha comes from coverAlpha.
        GameObject coverObject = ResourceLoader.Instance.Get("UI/UIBackCover");
        coverObject.name = "Cover";
        coverObject.transform.parent = transform;
        coverObject.transform.localPosition = new Vector3(0, 0, 5);
        coverObject.transform.localScale = new Vector3(2048, 2048, 0);
        coverObject.layer = gameObject.layer;

        CoverView cover = coverObject.AddComponent<CoverView>();
        cover.SetAlpha(coverAlpha);
    }
    #endregion

    #region common

    /// <summary>
    /// Determines whether this instance is tween the specified target.
    /// </summary>
    /// <returns><c>true</c> if this instance is tween the specified target; otherwise, <c>false</c>.</returns>
    /// <param name="target">Target.</param>
    protected bool IsTween(GameObject target)
    {
        // Looks only for an enabled TweenPosition, the first one GetComponent returns. Scale and
        // alpha tweens are not seen, so a Pop move reads as not tweening.
        TweenPosition tween = target.GetComponent<TweenPosition>();

        if (tween != null && tween.enabled)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Inits the cash bar.
    /// </summary>
    protected void InitCashBar()
    {
        GameObject cashBar = CreateGameObject("UI/UICashBar");
        // Setting parent keeps the world scale, so the local scale is reset to one after
        // reparenting.
        cashBar.transform.parent = gameObject.transform;
        cashBar.transform.localScale = Vector3.one;
    }

    #endregion

    #region virtual

    /// <summary>
    /// Open this instance.
    /// </summary>
    public virtual void Open()
    {

    }

    /// <summary>
    /// Close this instance.
    /// </summary>
    public virtual void Close()
    {

    }

    /// <summary>
    /// Updates the data.
    /// </summary>
    public virtual void UpdateData()
    {

    }

    #endregion
}
