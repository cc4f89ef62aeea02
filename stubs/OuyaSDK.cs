// Stand-in for the OUYA console's billing SDK: it records what is asked for and always answers
// unpaid. Nothing here can buy or unlock anything.
using System.Collections.Generic;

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
	/// Records the request; the answer is always that the product is not paid for.
	/// </summary>
	public static bool requestPurchase (Purchasable purchasable)
	{
		requests.Add(purchasable.productId);
		return false;
	}
}
