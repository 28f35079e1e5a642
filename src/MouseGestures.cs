using UnityEngine;

/// <summary>
/// Treats each mouse button as a finger, so finger index 0, 1 and 2 map to the left, right and
/// middle buttons.
/// </summary>
public class MouseGestures : FingerGestures
{
	//the number of fingers to treat as if they're mouse buttons (0=Left, 1=Right, 2=Middle)
	public int maxMouseButtons = 3;

	// Start is called before the first frame update
	protected  override void Start () 
	{
		base.Start();
	}
	
	// the maximum number of fingers to update
	public override int MaxFingers
	{
		get { return maxMouseButtons; }
	}
	
	/// <summary>
	/// Began wins on the press frame and Ended shows only on the release frame. A finger reports
	/// None while its button is up.
	/// </summary>
	protected override FingerPhase GetPhase( Finger finger )
	{
		// for mouse fingers the index is the same as the mouse button index
		int index = finger.Index;
		
		if( Input.GetMouseButton( index ) )
		{
			if( Input.GetMouseButtonDown( index ) )
				return FingerPhase.Began;

			// The squared distance is below 1 only when the cursor moved under one pixel since the
			// last update. For example, a shift of (0.6, 0.6) gives 0.72, which counts as
			// Stationary.
			if( (GetPosition( finger ) - finger.Position).sqrMagnitude < 1.0f )
				return FingerPhase.Stationary;

			return FingerPhase.Moved;
		}
		
		if( Input.GetMouseButtonUp( index ) )
			return FingerPhase.Ended;
			
		return FingerPhase.None;
	}
	
	/// <summary>
	/// Every button reports the same cursor position, so fingers held at once never differ in
	/// position.
	/// </summary>
	protected override Vector2 GetPosition( Finger finger )
	{
		return Input.mousePosition;
	}
}
