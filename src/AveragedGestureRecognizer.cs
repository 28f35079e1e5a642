/*
 * Gives a gesture recognizer a public, inspector-set finger count that is reported to the base
 * class, plus a start and current position that only subclasses may write.
 */
using UnityEngine;

public abstract class AveragedGestureRecognizer : GestureRecognizer
{
    public int RequiredFingerCount = 1;

    protected override int GetRequiredFingerCount()
    {
        return RequiredFingerCount;
    }

    private Vector2 startPos = Vector2.zero;
    public Vector2 StartPosition
    { 
        get { return startPos; }
        protected set { startPos = value; }
    }

    private Vector2 pos = Vector2.zero;
    public Vector2 Position
    { 
        get { return pos; }
        protected set { pos = value; }
    }
}
