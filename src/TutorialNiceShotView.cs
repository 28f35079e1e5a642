/*
 * Fades the object in over one second and scales it up from zero over 0.8 seconds, then destroys
 * it after one second.
 */
using UnityEngine;

public class TutorialNiceShotView : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        iTween.FadeFrom(gameObject, 0f, 1f);
        iTween.ScaleFrom(gameObject, new Vector3(0f, 0f, 0f), 0.8f);
        Destroy(gameObject, 1f);
    }
}
