// Stand-in for the OUYA console's billing SDK: it records what is asked for and always answers
// unpaid. Nothing here can buy or unlock anything.
using System.Collections.Generic;
using UnityEngine;

public static class OuyaSDK
{
	public class Purchasable
	{
		public string productId;

		public Purchasable (string productId)
		{
			this.productId = productId;
		}
	}

	public static List<string> requests = new List<string>();

	/// <summary>
	/// Records the request and says, as the console's purchase screen would, that the product is
	/// not paid for; that is always the answer.
	/// </summary>
	public static bool requestPurchase (Purchasable purchasable)
	{
		requests.Add(purchasable.productId);
		Debug.Log("Purchase of " + purchasable.productId + ": not paid.");
		return false;
	}
}
