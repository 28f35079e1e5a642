/*
 * Plays a cached light effect. Open pulls it from the cache, fades its first child in over 2
 * seconds and spins it to 900° on z over 2.5 seconds. Close then returns it to the cache after the
 * same 2.5 seconds.
 */
using UnityEngine;

public class PullLightView : UBehaviour {

	GameObject child;
	
	void Awake() {
		Init();
		child = transform.GetChild(0).gameObject;
	}
	
	public void Open() {
		PullFromCache();
		tkTweenAlpha fadeIn = child.AddComponent<tkTweenAlpha>();
		fadeIn.from = 0f; fadeIn.to = 1f; fadeIn.duration = 2f;

		iTween.RotateTo(gameObject, iTween.Hash("rotation", new Vector3(0, 0, 900), "time", 2.5f, "easeType", iTween.EaseType.linear));
		Invoke("Close", 2.5f);
	}
	
	public void Close() {
		PushToCache();
		// Resets the scale so the next reuse starts from unit size.
		transform.localScale = new Vector3(1, 1, 1);
	}
}
