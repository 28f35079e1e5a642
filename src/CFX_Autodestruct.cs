/*
 * Destroys its GameObject in the first Update in which the attached particle system is not
 * playing.
 */
using UnityEngine;

public class CFX_Autodestruct : MonoBehaviour 
{
	ParticleSystem ps;

	void Awake()
	{
		ps = GetComponent<ParticleSystem>();
    }

	void Update()
	{
		if (!ps.isPlaying)
		{
			Destroy(gameObject);
		}
	}
}
