/*
 * Carries a product ID and an expiry-time string for a purchase.
 */
using UnityEngine;

namespace Gravity.Platform{
	public class PurchaseArgs {
		public string productID;//商品ID
		public string expireTime;//过期时间
	}
}
