using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Slot view.
/// </summary>
public class SlotView : UBehaviour
{
    /// <summary>
    /// The start slot delegate.
    /// </summary>
    public StartSlotDelegate startSlotDel;

    /// <summary>
    /// The stop slot delegate.
    /// </summary>
    public StopSlotDelegate stopSlotDel;

    /// <summary>
    /// The slot over delegate.
    /// </summary>
    public SlotOverDelegate slotOverDel;

    #region param

    /// <summary>
    /// The slot1.
    /// </summary>
    private GameObject slot1;

    /// <summary>
    /// The slot2.
    /// </summary>
    private GameObject slot2;

    /// <summary>
    /// The slot3.
    /// </summary>
    private GameObject slot3;

    /// <summary>
    /// The last animation.
    /// </summary>
    private float lastIdleAnimation;

    /// <summary>
    /// The move.
    /// </summary>
    private bool move = false;

    /// <summary>
    /// The cube1.
    /// </summary>
    private Transform cube1;

    /// <summary>
    /// The cube2.
    /// </summary>
    private Transform cube2;

    /// <summary>
    /// The cube3.
    /// </summary>
	private Transform cube3;

	/// <summary>
	/// The item1.
	/// </summary>
	private GameObject item1;

	/// <summary>
	/// The item2.
	/// </summary>
	private GameObject item2;

	/// <summary>
	/// The item3.
	/// </summary>
	private GameObject item3;


    #endregion

    #region delegate

    /// <summary>
    /// Slot over delegate.
    /// </summary>
    public delegate bool SlotOverDelegate();

    /// <summary>
    /// Starts the slot delegate.
    /// </summary>
    public delegate void StartSlotDelegate();

    /// <summary>
    /// Stop slot delegate.
    /// </summary>
    public delegate void StopSlotDelegate(int index);

    #endregion

    #region public methods

    /// <summary>
    /// init this instance.
    /// </summary>
    public void Init()
    {
        cube1 = transform.FindChild("slot1");
        cube2 = transform.FindChild("slot2");
        cube3 = transform.FindChild("slot3");

        slot1 = UnityFactory.CreateSlotAnimation(cube1.gameObject);
        slot2 = UnityFactory.CreateSlotAnimation(cube2.gameObject);
        slot3 = UnityFactory.CreateSlotAnimation(cube3.gameObject);

		item1 = UnityFactory.CreateSlotItem(1, cube1.gameObject);
		item2 = UnityFactory.CreateSlotItem(1, cube2.gameObject);
		item3 = UnityFactory.CreateSlotItem(1, cube3.gameObject);

        item1.SetActive(true);
        item2.SetActive(true);
        item3.SetActive(true);

    }

    /// <summary>
    /// Starts the slot.
    /// </summary>
    /// <param name="result">Result.</param>
    public void StartSlot(string result)
    {
        StartCoroutine(Sloting(result));
    }

    /// <summary>
    /// Destroy this instance.
    /// </summary>
    public void Destroy()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Play this instance.
    /// </summary>
    public void Play()
    {
        lastIdleAnimation = Time.time;
        move = true;
    }

    /// <summary>
    /// Pause this instance.
    /// </summary>
    public void Pause()
    {
        move = false;
    }

    #endregion

    #region private methods

    /// <summary>
    /// Stops the slot.
    /// </summary>
    private void StopSlot()
    {
        slotOverDel();

    }

    /// <summary>
    /// Sloting the specified result.
    /// </summary>
    /// <returns>The slot.</returns>
    /// <param name="result">Result.</param>
    private IEnumerator Sloting(string result)
    {
        slot1.SetActive(true);
        slot2.SetActive(true);
        slot3.SetActive(true);

        item1.SetActive(false);
        item2.SetActive(false);
        item3.SetActive(false);

		item1.transform.localPosition = new Vector3(0,0.06f,-0.2f);
		item2.transform.localPosition = new Vector3(0,0.06f,-0.2f);
		item3.transform.localPosition = new Vector3(0,0.06f,-0.2f);

        string[] slotResult = result.Split(',');


        yield return new WaitForSeconds(2.0f);
        
        // firstItem
        slot1.SetActive(false);

        item1.SetActive(true);
        item1.GetComponent<tk2dSprite>().SetSprite(slotResult[0]);
        iTween.MoveTo(item1, iTween.Hash("position", item1.transform.position - new Vector3(0, 0.1f, 0), "time", 0.1f));
        iTween.MoveTo(item1, iTween.Hash("position", item1.transform.position, "time", 0.5f, "delay", 0.1f));
        stopSlotDel(1);


#if UNITY_IPHONE
        yield return new WaitForSeconds(1.0f);
#else
        yield return new WaitForSeconds(1.0f);
#endif

        // secondItem
        slot2.SetActive(false);
        slot2.SetActive(false);

        item2.SetActive(true);
        item2.GetComponent<tk2dSprite>().SetSprite(slotResult[1]);
        iTween.MoveTo(item2, iTween.Hash("position", item2.transform.position - new Vector3(0, 0.1f, 0), "time", 0.1f));
        iTween.MoveTo(item2, iTween.Hash("position", item2.transform.position, "time", 0.5f, "delay", 0.1f));
        stopSlotDel(2);

#if UNITY_IPHONE
        yield return new WaitForSeconds(1.0f);
#else
        yield return new WaitForSeconds(1.0f);
#endif

        // lastItem
        slot3.SetActive(false);

        item3.SetActive(true);
        item3.GetComponent<tk2dSprite>().SetSprite(slotResult[2]);
        iTween.MoveTo(item3, iTween.Hash("position", item3.transform.position - new Vector3(0, 0.1f, 0), "time", 0.1f));
        iTween.MoveTo(item3, iTween.Hash("position", item3.transform.position, "time", 0.5f, "delay", 0.1f));
        stopSlotDel(3);

#if UNITY_IPHONE
        yield return new WaitForSeconds(1.0f);
#else
        yield return new WaitForSeconds(1.0f);
#endif
        
        // EndGame
        StopSlot();
    }
    #endregion

}
