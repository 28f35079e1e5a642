/*
 * On Start, turns on the game camera's Effect child and moves this object along the named path of
 * its own iTweenPath over one second. OnComplete turns the effect off and destroys the object 0.1
 * seconds later.
 */
using UnityEngine;

public class ShineView : MonoBehaviour {
	
	iTweenPath path;
	
	void Start() {
		// effect
		Global.GameCamera.transform.FindChild("Effect").gameObject.SetActive(true);
		
		// An iTweenPath component on the same object is required; its pathName selects the path.
		path = GetComponent<iTweenPath>();
		iTween.MoveTo(gameObject, 
			iTween.Hash(
				"path", iTweenPath.GetPath(path.pathName), 
				"time", 1f,
				"oncompletetarget", gameObject,
				"oncomplete", "OnComplete",
				"easeType", iTween.EaseType.linear
			));
	}
	
	void OnComplete() {
		// effect
		Global.GameCamera.transform.FindChild("Effect").gameObject.SetActive(false);
		
		Destroy(gameObject, 0.1f);
	}
}
