using UnityEngine;

/// <summary>
/// CFX_AutodestructWhenNoChildren destroys gameObject once it has no child.
/// </summary>
public class CFX_AutodestructWhenNoChildren : MonoBehaviour 
{
	void Update()
	{
		// Checked every frame, so an object created with no children is destroyed on its first
		// Update.
		if(transform.GetChildCount() == 0)
		{
			Destroy(gameObject);
		}

    }
}
