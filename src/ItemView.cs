/*
 * Polls the item's height every 0.1 seconds from Start and calls itemFallDel once when it drops
 * below Config.COIN_DROP_HEIGH. Destroy removes the whole object.
 */
using UnityEngine;

public class ItemView : MonoBehaviour
{
	public int itemId;
	public ItemFallDelegate itemFallDel;
	public delegate void ItemFallDelegate(ItemView itemView);

	bool isFall;
	
	public void Destroy() 
	{
		Destroy(gameObject);
	}
	
	public void Play() 
	{
	}
	
	public void Pause() {
	}
	
	void Start()
    {
        InvokeRepeating("Check", 0f, 0.1f);
	}
	
	void Check()
    {
		if (!isFall)
		{
	        if (transform.position.y < Config.COIN_DROP_HEIGH)
	        {
	            itemFallDel(this);
	            // Setting the flag keeps later polls from reporting the same item again.
	            isFall = true;
	        }
		}
	}
}
