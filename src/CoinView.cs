/*
 * Tracks one pushed coin or bonus piece and reports it once, through the owner-assigned
 * coinFallDel, when it drops below Config.COIN_DROP_HEIGH. Polling runs every 0.3 seconds from
 * Awake. Destroy strips the physics parts and hands the object back to the cache.
 */
using UnityEngine;

public class CoinView : UBehaviour
{
	public enum CoinType {
		Coin,
		Full,
		XP,
		Skill,
	}
	
	public int value;
    public CoinType coinType;
    public GameObject colliderGameObject;
	public CoinFallDelegate coinFallDel;
	
	public delegate void CoinFallDelegate(CoinView coinView);
	
	private Rigidbody rigid;
	private bool isFall;
	
	void Awake()
	{
        base.Init();
        colliderGameObject = gameObject;
        rigid = this.rigidbody;
		// Bodies moving slower than 0.5 may be put to sleep by the physics engine.
		rigid.sleepVelocity = 0.5f;
		InvokeRepeating("Check", 0f, 0.3f);
	}
	
	void Init() {
	}
	
	void Check()
    {
		if (!isFall)
		{
	        if (this.transform.position.y < Config.COIN_DROP_HEIGH)
	        {
	            // The first poll runs straight away from Awake, so coinFallDel must be assigned by
	            // then or this call throws once the coin is low enough.
	            coinFallDel(this);
	            isFall = true;
	        }		
		}
	}
	
	public void Destroy() 
	{
		// Only a Coin-type piece with value 1 loses its collider before the rigidbody and this
		// component are removed.
		if (coinType == CoinType.Coin)
		{
			if (value == 1)
			{
				Destroy(colliderGameObject.collider);
			}
		}

		Destroy(rigid);
		Destroy(this);
		PushToCache();
	}
	
	public void Play() {
	}
	
	public void Pause() {
	}
}
