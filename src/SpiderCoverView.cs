/*
 * Declares an empty UBehaviour component with no members of its own.
 */
using UnityEngine;

public class SpiderCoverView : UBehaviour {
	
}
