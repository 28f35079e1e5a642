// Stand-in for FingerGestures' GestureRecognizer: the base of the recognizers in src/. It derives
// from src/FGComponent.cs, so it is built with the game (Game.csproj) instead of stubs/UnityEngine.
using UnityEngine;

public abstract class GestureRecognizer : FGComponent
{
	protected abstract int GetRequiredFingerCount();
}
