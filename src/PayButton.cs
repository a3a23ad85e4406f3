/*
 * Holds the CNY amount that StartPay reads as a pay button's price.
 */
using UnityEngine;
public class PayButton : MonoBehaviour {
	public int CNY;
	
	public PayButton ()
	{
	}
}
