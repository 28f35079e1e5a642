/*
 * Floats the object up 2.5 units over one second and destroys it as the move ends.
 */
using UnityEngine;

public class TutorialFullAddView : MonoBehaviour
{
	void Start() {
		iTween.MoveTo(gameObject, transform.position + new Vector3(0f, 2.5f, 0f), 1f);
		Destroy(gameObject, 1f);
	}
}
