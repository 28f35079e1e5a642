/*
 * Shows a cached flash effect when Open is called and returns it to the cache one second later
 * through the Close invoke.
 */
using UnityEngine;

public class CoinFlashView : UBehaviour {
	void Awake() {
		Init();
	}

	public void Close() {
		PushToCache();
	}
	
	public void Open() {
		PullFromCache();
		Invoke("Close", 1f);
	}
}
