using UnityEngine;
using System.Collections;

/// <summary>
/// CFX_ShurikenThreadFix: disables emission on all child systems, then re-enables and plays them one frame later.
/// </summary>
public class CFX_ShurikenThreadFix : MonoBehaviour {

    ParticleSystem[] systems;

    void Awake()
    {
    
        // Includes any ParticleSystem on this object itself, not only on its children.
        systems = GetComponentsInChildren<ParticleSystem>();
        
        //disable emission on all systems
        foreach(ParticleSystem ps in systems)
        {
            ps.enableEmission = false;
        }
        
        // Started by name, so the coroutine can only be stopped by the same string.
        StartCoroutine("WaitFrame");
    }

    IEnumerator WaitFrame()
    {
        // Yields once so emission stays off for exactly one frame before the systems restart.
        yield return null;
        
        //enable emission on all systems and play them
        foreach (ParticleSystem ps in systems)
        {
            ps.enableEmission = true;
            // Passing true also plays the systems' own children.
            ps.Play(true);
        }
    }

}
