/*
 * Keeps one start position and one current position per required finger. Start sizes both arrays
 * from GetRequiredFingerCount, and OnFingerCountChanged reallocates them, dropping the old values.
 * GetPosition and GetStartPosition index the arrays directly, so an index at or past the finger
 * count throws.
 */
using UnityEngine;

public abstract class MultiFingerGestureRecognizer : GestureRecognizer
{
    Vector2[] startPos;
    Vector2[] pos;

    protected Vector2[] StartPosition
    {
        get { return startPos; }
        set { startPos = value; }
    }

    protected Vector2[] Position
    {
        get { return pos; }
        set { pos = value; }
    }

    protected override void Start()
    {
        base.Start();
        OnFingerCountChanged( GetRequiredFingerCount() );
    }

    protected void OnFingerCountChanged( int fingerCount )
    {
        StartPosition = new Vector2[ fingerCount ];
        Position = new Vector2[ fingerCount ];
    }

    public int RequiredFingerCount
    {
        get { return GetRequiredFingerCount(); }
    }

    /// <summary>
    /// The arrays are null until Start has run.
    /// </summary>
    public Vector2 GetPosition( int index )
    {
        return pos[ index ];
    }

    public Vector2 GetStartPosition( int index )
    {
        return startPos[ index ];
    }
}
