/*
 * Moves the pusher back and forth between Config.PUSHER_MOVE_MAX and PUSHER_MOVE_MIN in one
 * endless coroutine started in Awake. The coroutine idles in 0.1-second steps while move is false.
 * FullPush queues extra deep strokes; after each return to MIN, the coroutine runs one 3.5-unit
 * push and retreat on z per queued count and calls fullPushOverDel after each. The body is
 * kinematic and gravity-free, so iTween, not physics, moves it.
 */
using UnityEngine;
using System.Collections;

public class PusherView : UBehaviour
{	
	public FullPushOverDelegate fullPushOverDel;
	
	public delegate void FullPushOverDelegate();
	public bool move;
	public Transform myTransform;

	bool direction;
	int fullPushTImes;
	bool isFullPush;
	int moveTImes;

	void Awake() {
		moveTImes = 0;
		rigidbody.useGravity = false;
		rigidbody.isKinematic = true;
		StartCoroutine(Move());
	}
	
	public void StartMove() {
	}
	
	IEnumerator Move() {
		while (true)
		{
			// Waits while paused or while isFullPush is set.
			while(!move || isFullPush)
			{
				yield return new WaitForSeconds(0.1f);
			}
			
			if (direction)
			{
				iTween.MoveTo(gameObject, 
				iTween.Hash("position", Config.PUSHER_MOVE_MIN, "time", Config.PUSHER_MOVE_TIME, 
					"easeType", iTween.EaseType.linear));
				// The extra 0.1 seconds lets the tween finish before the next move starts.
				yield return new WaitForSeconds(Config.PUSHER_MOVE_TIME + 0.1f);
				direction = false;
				
				while (fullPushTImes > 0)
				{
					float moveTIme = Config.PUSHER_MOVE_FULL_TIME;
					// Both moves are relative to the position at that moment, so a completed pair
					// ends where it began. fullPushOverDel must be assigned before any full push
					// runs.
					iTween.MoveTo(gameObject, 
						transform.position - new Vector3(0f, 0f, 3.5f), 
						moveTIme);
					yield return new WaitForSeconds(moveTIme);
					iTween.MoveTo(gameObject, 
						transform.position + new Vector3(0f, 0f, 3.5f), 
						moveTIme);
					yield return new WaitForSeconds(moveTIme);
					isFullPush = false;
					fullPushOverDel();
					fullPushTImes --;
				}
			}
			else
			{
				Vector3 targetPosition;
				// Every fifth outward stroke (moveTImes 0, 5, 10, …) reaches exactly MAX; the
				// others stop 0.1 further along z, e.g. moveTImes 3 gives MAX + (0, 0, 0.1).
				if (moveTImes%5 == 0)
				{
					targetPosition = Config.PUSHER_MOVE_MAX;
				}
				else
				{
					targetPosition = Config.PUSHER_MOVE_MAX + new Vector3(0f, 0f, 0.1f);
				}
				iTween.MoveTo(gameObject, 
					iTween.Hash("position", targetPosition, "time", Config.PUSHER_MOVE_TIME, 
						"easeType", iTween.EaseType.linear));
					yield return new WaitForSeconds(Config.PUSHER_MOVE_TIME + 0.1f);
				
					direction = true;
				moveTImes ++;
			}
		}
	}

	public void Destroy() 
	{
		Destroy(gameObject);
	}

	public void Play() 
	{
		move = true;
	}
	
	public void Pause() 
	{
		move = false;
	}

	public void FullPush() 
	{
		FullPush(1);
	}

	public void FullPush(int times) 
	{
		// Counts add up: two calls with 2 queue four deep strokes.
		fullPushTImes += times;
	}
	
	IEnumerator FullMove() 
	{
			// Runs one deep push and retreat and fires the callback, like one pass of the queued
			// loop in Move but without touching the count.
			float moveTIme = Config.PUSHER_MOVE_FULL_TIME;
			iTween.MoveTo(gameObject, 
				transform.position - new Vector3(0f, 0f, 3.5f), 
				moveTIme);
			yield return new WaitForSeconds(moveTIme);
			iTween.MoveTo(gameObject, 
				transform.position + new Vector3(0f, 0f, 3.5f), 
				moveTIme);
			yield return new WaitForSeconds(moveTIme);
			isFullPush = false;
			fullPushOverDel();
	}
}
