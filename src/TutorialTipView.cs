/*
 * Holds a tutorial tip that destroys its own object when Close is called.
 */
using UnityEngine;

public class TutorialTipView : MonoBehaviour {
	
	private UIButton btn;
	
	void Awake() {

	}
	
	public void Close() {
		Destroy(gameObject);
	}
}
