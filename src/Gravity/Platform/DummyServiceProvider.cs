/*
 * Implements IServiceProvider without any real store: readiness and purchasability are always
 * true, prices come from each product's defaultPrice, and most platform calls do nothing. Setup
 * must run first, because Purchase needs the listener and the price lookups need the collection. A
 * successful Purchase is not reported at once: it is parked in pendingAction and delivered from
 * the next Update. The singleton is created on demand on its own GameObject, which survives scene
 * loads.
 */
using UnityEngine;
using UnityEngine.UI;
using Gravity;
using Gravity.Chicken;

namespace Gravity.Platform{
	public class DummyServiceProvider : MonoBehaviour,IServiceProvider
	{

		IServiceProviderListener listener;
		ProductDataCollection productCollection;

		static DummyServiceProvider instance;

		public static DummyServiceProvider Instance
		{
			get {
				// Unity's bool conversion treats a destroyed component as false, so a destroyed
				// instance is recreated instead of being returned.
				if (!instance) {
					instance = CreateInstance();
				}
				return instance;
			}
		}

		static DummyServiceProvider CreateInstance(){
			var go = new GameObject("DummyServiceProvider");
			var newInstance = go.AddComponent<DummyServiceProvider>();
			return newInstance;
		}

		public bool IsReady 
		{
			get { return true;}
		}

		void Awake(){
			Debug.Log("Created DummyServiceProvider");
			DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// Holds only one deferred callback. A second Purchase before the next frame replaces the
		/// first, so only the latest purchase is reported.
		/// </summary>
		System.Action pendingAction;
		bool enableDebug;

		void Update(){
			if(pendingAction != null){
				// The listener hears of success one frame after Purchase returns, never inside the
				// Purchase call itself.
				pendingAction();
				pendingAction = null;
			}
		}

		public void Setup (IServiceProviderListener listener, ProductDataCollection collection)
		{
			this.listener = listener;
			this.productCollection = collection;
		}

		public void Initialize ()
		{
		}

		public bool CanPurchase(string productID){
			return true;
		}
		
		//购买商品
		public void Purchase(PurchaseArgs args){
			
			if (listener == null) {
				Debug.LogWarning("Listener is null");
				return;
			}
			
			if (enableDebug)
			{
				Debug.LogFormat("DummyStore purchase product {0}", args.ToJson());

			}
			
			pendingAction =()=>listener.OnPurchaseSucceeded(args);
		}

		public void RateGame ()
		{
		}

		public void ShowForum ()
		{
		}

		public void StartRecord ()
		{
		}

		public void StopRecording ()
		{
		}

		public void RestorePurchases ()
		{
			
		}

		///获取商品的本地化价格
		public string GetLocalizedPriceString(string productID)
		{
			var data = productCollection.GetProductDataByProductID(productID);
			// Two decimals are used, e.g. defaultPrice 0.99 gives "$ 0.99" and 5 gives "$ 5.00".
			string price = string.Format("$ {0:F2}",data.defaultPrice);
			return price;
		}

		public string GetLocalizedCurrencyCode(string productID)
		{
			var data = productCollection.GetProductDataByProductID(productID);
			// The code is "USD" for every ID; the lookup above only adds a warning for unknown
			// IDs.
			string price = "USD";
			return price;
		}

		public decimal GetLocalizedPrice(string productID)
		{
			var data = productCollection.GetProductDataByProductID(productID);
			decimal price = data.defaultPrice;
			return price;
		}

		public void ExitGame ()
		{
			Application.Quit();
		}
	}
}
