/*
 * Drives a claw power-up. After StartSpider, the first tap or click that raycasts onto an object
 * tagged coin or item sends the spider over that object. The spider descends, grabs the object,
 * carries it to a fixed point and releases it. Update reads the input and, while the claw holds
 * the object, pins it in place. MoveToPosition and OnTriggerEnter both lead into CatchItem, and a
 * flag lets it start only once. At the end it calls skillOverDel and PushToCache and destroys its
 * game object. Init must run before StartSpider, because Init fetches the claw Animation.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Skill spider view.
/// </summary>
public class SkillSpiderView : UBehaviour
{
    /// <summary>
    /// The move.
    /// </summary>
    public bool move;

    /// <summary>
    /// The skill over delegate.
    /// </summary>
    public SkillOverDelegate skillOverDel;

    /// <summary>
    /// Skill over delegate.
    /// </summary>
    public delegate void SkillOverDelegate(int id);

    /// <summary>
    /// The user tap.
    /// </summary>
    private bool userTap;

    /// <summary>
    /// The stick object.
    /// </summary>
    private bool stickObject;

    /// <summary>
    /// The target object.
    /// </summary>
    private GameObject targetObject;

    /// <summary>
    /// The target position.
    /// </summary>
    private Vector3 targetPosition;

    /// <summary>
    /// The claw animation.
    /// </summary>
    private Animation clawAnim;

    /// <summary>
    /// The is trigger item.
    /// </summary>
    private bool isTriggerItem;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        // This calls the base Init, not this class's Init, so clawAnim is set only by the public
        // Init. Keeping move false leaves Update idle until StartSpider runs.
        base.Init();
        move = false;
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update()
    {
        if (move)
        {
            if (!userTap)
            {
                // Vector3.zero stands for no press this frame, so a press at exactly screen pixel
                // (0, 0) is ignored.
                Vector3 clickPos = Vector3.zero;

                // Editors read the left mouse button on its down frame. Other platforms take touch
                // 0 on every frame a finger is down, and userTap stops later frames from choosing
                // a new target.
                switch (Application.platform)
                {
                    case RuntimePlatform.OSXEditor:
                    case RuntimePlatform.WindowsEditor:
                    {
                        if (Input.GetMouseButtonDown(0))
                        {
                            clickPos = Input.mousePosition;
                        }
                        break;
                    }

                    default:
                    {
                        if (Input.touchCount > 0)
                        {
                            clickPos = Input.GetTouch(0).position;
                        }
                        break;
                    }
                }
               

                if (clickPos != Vector3.zero)
                {
                    Ray ray = Global.GameCamera.ScreenPointToRay(clickPos);
                    // Rays reach 20 units. The loop walks the hits from last to first and takes
                    // the first coin or item, skipping other tags. The target's y is set to 0, so
                    // the flight heights below are offsets above y 0.
                    RaycastHit[] hits = Physics.RaycastAll(ray, 20);

                    for (int i = hits.Length - 1; i > -1; i--)
                    {
                        RaycastHit hit = hits[i];

                        if (hit.transform.gameObject.tag.Equals("coin") || hit.transform.gameObject.tag.Equals("item"))
                        {
                            userTap = true;
                            targetObject = hit.transform.gameObject;
                            targetPosition = new Vector3(hit.transform.position.x, 0, hit.transform.position.z);
                            StartCoroutine("MoveToPosition");
                            break;
                        }
                    }
                }
            }

            // While the claw holds the target, its body is put to sleep and its local position and
            // scale are reset every frame. This keeps it at (0, -4.2, 0) under the parent spider
            // instead of letting physics move it.
            if (targetObject != null && stickObject)
            {
                Rigidbody rigid = targetObject.GetComponent<Rigidbody>();

                if (rigid != null)
                {
                    rigid.Sleep();

                    if (targetObject.tag.Equals("item"))
                    {
                        targetObject.transform.localPosition = new Vector3(0, -4.2f, 0);
                    }
                    else if (targetObject.tag.Equals("coin"))
                    {
                        targetObject.transform.localPosition = new Vector3(0, -4.2f, 0);
                    }

                    targetObject.transform.localScale = new Vector3(1, 1, 1);

                }
            }
        }
    }

    /// <summary>
    /// Moves to position.
    /// </summary>
    /// <returns>The to position.</returns>
    private IEnumerator MoveToPosition()
    {
        // The flight takes 1 s to reach 8 units above the target, then 1 s to drop to 5.3 above
        // it. A 0.2 s margin follows before the grab, unless the trigger has already started the
        // catch.
        transform.position = initPosition;

        iTween.MoveTo(gameObject, iTween.Hash("position", targetPosition + new Vector3(0, 8, 0), "easeType", iTween.EaseType.linear, "time", 1.0f));

        yield return new WaitForSeconds(1.0f);

        iTween.MoveTo(gameObject, iTween.Hash("position", targetPosition + new Vector3(0, 5.3f, 0), "easeType", iTween.EaseType.linear, "time", 1.0f));

        yield return new WaitForSeconds(1.2f);

        if (!isTriggerItem)
        {
            isTriggerItem = true;
            StartCoroutine("CatchItem");
        }
    }

    /// <summary>
    /// Catchs the item.
    /// </summary>
    /// <returns>The item.</returns>
    private IEnumerator CatchItem()
    {
        // The catch takes about 1.5 + 1 + 1 + 0.5 + 1 = 5 s. It plays the grab animation, lifts to
        // 8 above the target, carries to (0, 8, -5.4), releases, then rises to (0, 12, -5.4).
        clawAnim.Play("move1", AnimationPlayMode.Stop);

        yield return new WaitForSeconds(1.5f);

        // Parenting makes the target follow the spider. Gravity is turned off so the target does
        // not fall away while Update pins it.
        stickObject = true;

        // The target may be destroyed during the waits, so each use is checked against null.
        if (targetObject != null)
        {
            targetObject.transform.parent = transform;

            Rigidbody rigid = targetObject.GetComponent<Rigidbody>();

            if (rigid != null)
            {
                rigid.useGravity = false;
            }
        }

        iTween.MoveTo(gameObject, iTween.Hash("position", targetPosition + new Vector3(0, 8, 0), "easeType", iTween.EaseType.linear, "time", 1.0f));

        yield return new WaitForSeconds(1.0f);

        iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(0, 8, -5.4f), "easeType", iTween.EaseType.linear, "time", 1.0f));

        yield return new WaitForSeconds(1.0f);

        clawAnim.Play("move2", AnimationPlayMode.Stop);

        // On release, Update stops pinning the target, which is unparented and falls again under
        // gravity.
        stickObject = false;

        if (targetObject != null)
        {
            targetObject.transform.parent = null;

            Rigidbody targetRigid = targetObject.GetComponent<Rigidbody>();

            if (targetRigid != null)
            {
                targetRigid.useGravity = true;
            }
        }

        yield return new WaitForSeconds(0.5f);

        iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(0, 12, -5.4f), "easeType", iTween.EaseType.linear, "time", 1.0f));

        yield return new WaitForSeconds(1.0f);

        // The callback has no null check and must be set before the claw starts; the spider id
        // (8000) is passed as it stands.
        skillOverDel(Powerup.Spider);
        clawAnim.Stop();

        isUse = false;
        PushToCache();

        Destroy(gameObject);
    }

    /// <summary>
    /// Raises the trigger enter event.
    /// </summary>
    /// <param name="other">Other.</param>
    private void OnTriggerEnter(Collider other)
    {
        // Touching the target during the descent ends the flight early: the running iTween is
        // stopped and the catch begins. isTriggerItem keeps MoveToPosition from starting a second
        // catch.
        if (other.gameObject == targetObject && !isTriggerItem)
        {
            iTween.Stop(gameObject);

            isTriggerItem = true;
            StartCoroutine("CatchItem");
        }
    }

    /// <summary>
    /// init this instance.
    /// </summary>
    public void Init()
    {
        clawAnim = transform.FindChild("The Claw").GetComponent<Animation>();
        clawAnim.Stop();

    }

    /// <summary>
    /// Starts the spider.
    /// </summary>
    public void StartSpider()
    {
        // Resets every per-run flag so the same spider can run again. It then drops in from 5
        // units above its start point over 1 s while the claw idles.
        move = true;
        userTap = false;
        stickObject = false;
        isTriggerItem = false;
        targetObject = null;

        transform.position = initPosition;

        clawAnim.Play("idle", AnimationPlayMode.Queue);

        iTween.MoveFrom(gameObject, iTween.Hash("position", gameObject.transform.position + new Vector3(0, 5, 0), "time", 1.0f, "easeType", iTween.EaseType.linear));

    }
}
