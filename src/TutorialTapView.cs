/*
 * Makes the object blink forever from Start: it fades to transparent over one second, then back to
 * opaque over one second, each step waited out before the next.
 */
using UnityEngine;
using System.Collections;

public class TutorialTapView : MonoBehaviour {
		
	void Start() {
		StartCoroutine(Fade());
	}
	IEnumerator Fade () {
		while (true) {
			iTween.FadeTo(gameObject, 0f, 1f);
			yield return new WaitForSeconds(1f);
			iTween.FadeTo(gameObject, 1f, 1f);
			yield return new WaitForSeconds(1f);
		}
	}
}
