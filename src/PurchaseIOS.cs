/*
 * An iOS purchase type that adds nothing to the Purchase base class.
 */
using UnityEngine;
public class PurchaseIOS:Purchase
{
	public PurchaseIOS()
	{
	}
}
