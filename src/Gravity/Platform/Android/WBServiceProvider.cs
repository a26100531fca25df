/*
 * Bridges the game to a Java plugin on Android through Unity's JNI wrappers. Calls into Java go
 * through SendToJava, which posts them to the main activity's UI thread; queries that return a
 * value call the Java object directly. Replies come back as a JSON message with a method name and
 * an args string; NotifyCallback routes it through a name-to-handler table, and handlers turn the
 * args into purchase results, exit decisions or ad events. Setup must run first, since the product
 * table and listener it stores are used by the purchase and price methods.
 */
using Gravity.Chicken;
using Gravity.Platform;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Gravity.Platform.Android
{
    /// <summary>
    /// 提供微博平台的sdk交互能力
    /// </summary>
	public class WBServiceProvider : MonoBehaviour, IServiceProvider
	{
		#region (PUBlIC メンバ)

		public const string JavaClassName = "com.welsato.rollball.wb.WBServiceProvider";


		/// <summary>
		/// Raised from the ad handlers below with the parsed reply; nothing is raised when no one
		/// has subscribed.
		/// </summary>
		internal event Action<AdsStatusChanged> AdsStatusChangeEvent;
		internal event Action<RequestAdsAddGameCoinResult> RequestAdsAddGameCoinEvent;
		internal event Action<AdsOpenResult> AdsOpenResultEvent;

		/// <summary>
		/// Unity's bool test also treats a destroyed component as missing, so a new one is then
		/// created.
		/// </summary>
		public static WBServiceProvider Instance
		{
			get
			{
				if (!instance)
				{
					instance = CreateInstance();
				}
				return instance;
			}
		}
		/// <summary>
		/// True only after Setup has stored the listener and products.
		/// </summary>
		public bool IsReady
		{
			get { return pluginInitialized; }
		}
		#endregion // (PUBlIC メンバ)

		#region (UNITY メソッド)
		private void Awake()
		{
			if (enableDebug)
			{
				Debug.LogFormat(
					"Created {0}",
					GetType().Name);
			}

			// Attaches the current thread to the JVM before any Java object is made.
			AndroidJNI.AttachCurrentThread();
			this.javaClass = new AndroidJavaClass(JavaClassName);
			// The Java side's shared object, from its static GetInstance; every later call goes to
			// it.
			this.javaObject = javaClass.CallStatic<AndroidJavaObject>(
				"GetInstance");

			using (AndroidJavaClass unityClass = new AndroidJavaClass(
				"com.unity3d.player.UnityPlayer"))
			{
				mainActivity = unityClass.GetStatic<AndroidJavaObject>(
					"currentActivity");
			}

			// Built before any reply can be routed; NotifyCallback looks up handlers in this
			// table.
			messageHandlers = new Dictionary<string, Action<string>>();
			RegisterHandlers();

			// Keeps the bridge alive across scene loads.
			DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// Each key must match the method field of a reply from Java; a name that is added twice
		/// makes Dictionary.Add throw.
		/// </summary>
		private void RegisterHandlers()
		{
			messageHandlers.Add(
				"OnLaunchGoodsPay",
				OnLaunchGoodsPay);

			messageHandlers.Add(
				"OnGameExit",
				OnGameExit);

			messageHandlers.Add(
				"OnUserExchangeCode",
				OnUserExchangeCode);

			messageHandlers.Add(
				"OnAdsStatusChanged",
				OnAdsStatusChanged);

			messageHandlers.Add(
				"OnAdsRequestAddGameCoin",
				OnAdsRequestAddGameCoin);

			messageHandlers.Add(
				"OnAdsOpenResult",
				OnAdsOpenResult);
		}

		#endregion // (UNITY メソッド)

		#region (IServiceProvider)

		/// <summary>
		/// 平台接口初始化
		/// </summary>
		/// <param name="listener"></param>
		/// <param name="products"></param>
		public void Setup(IServiceProviderListener listener
						 , ProductDataCollection products)
		{
			this.listener = listener;
			this.products = products;
			this.pluginInitialized = true;
		}

		/// <summary>
		/// 平台调用支付函数
		/// </summary>
		/// <param name="product"></param>
		public void Purchase(PurchaseArgs product)
		{
			if (enableDebug)
			{
				Debug.LogFormat(
					"Purchase: product={0}",
					product.ToJson());
			}

			// An unknown product ID is logged and nothing is sent to Java.
			ProductData data = products.GetProductDataByProductID(
				product.productID);

			if (data == null)
			{
				Debug.LogError("Invalid productID");
				return;
			}

			// Only one purchase is tracked; a new one replaces the pending one after a warning.
			if (pendingProduct != null)
			{
				Debug.LogWarningFormat(
					"PendingProduct is not null");
			}

			pendingProduct = product;			
			DoPurchase(product);
		}

		private void DoPurchase(PurchaseArgs product)
		{
			ProductData pdata = products.GetProductDataByProductID(
				product.productID);
			// The decimal price is truncated to int, and enableDebug forces it to 1.
			int price = (int)pdata.defaultPrice;
			if (enableDebug)
			{
				price = 1;
			}

			if (enableDebug)
			{
				string str = string.Format("商品描述：{0}", pdata.productName);
				Debug.Log(str);
			}

			GoodsRequestInfo info = new GoodsRequestInfo();
			// The price is sent multiplied by 100; a default price of 6 becomes 600.
			info.productPrice = price * 100;
			info.productName = pdata.productName;
			// The product ID sent is the product's VIGamePayCode, not the productID from the
			// request.
			info.productId = pdata.VIGamePayCode;
			info.productDesc = pdata.productName;

			SendToJava("LaunchGoodsPay", info.ToJson());
		}

		/// <summary>
		/// 调用退出平台服务
		/// </summary>
		public void ExitGame()
		{
			SendToJava("ExitGame");
		}

		public void RestorePurchases()
		{
		}

		public void RateGame()
		{
		}

		public void ShowForum()
		{
		}

		public void StartRecord()
		{
		}

		public void StopRecording()
		{
		}

		/// <summary>
		/// Joins the fixed currency symbol and the default price, for example a default price of 6
		/// gives "￥6".
		/// </summary>
		public string GetLocalizedPriceString(string productID)
		{
			ProductData data = products.GetProductDataByProductID(
				productID);
			string currency = GetLocalizedCurrencyCode(productID);
			return string.Format("{0}{1}", currency, data.defaultPrice);
		}

		/// <summary>
		/// The same symbol is returned for every product.
		/// </summary>
		public string GetLocalizedCurrencyCode(string productID)
		{
			return "￥";
		}

		public decimal GetLocalizedPrice(string productID)
		{
			ProductData data = products.GetProductDataByProductID(
				productID);	
			return data.defaultPrice;
		}

		/// <summary>
		/// Unlike SendToJava, the direct Call methods run on the calling thread and return the Java
		/// result.
		/// </summary>
		public int GetPaymentButtonType(int payID)
		{
			return javaObject.Call<int>("GetPaymentButtonType", payID);
		}

		public void UserExchangeCode(string code)
		{
			SendToJava("UserExchangeCode", code);
		}

		public void OpenActivityPage()
		{
			SendToJava("OpenActivityPage");
		}

		public void OpenNoticePage()
		{
			SendToJava("OpenNoticePage");
		}

		public void OpenRank()
		{
			SendToJava("OpenRank");
		}

		public void OpenUserLisence()
		{
			SendToJava("OpenUserLisence");
		}

		public int GetMarketType()
		{
			return javaObject.Call<int>("GetMarketType");
		}

		public int GetGiftControl(int ctrl)
		{
			return javaObject.Call<int>("GetGiftControl", ctrl);
		}

		public bool IsMoreGame()
		{
			return javaObject.Call<bool>("IsMoreGame");
		}

		public void OpenMoreGame()
		{
			SendToJava("OpenMoreGame");
		}

		public void OpenAds(string adPositionName)
		{
			if (enableDebug)
			{
				Debug.Log("OpenAds : " + adPositionName);
			}
			SendToJava("OpenAds", adPositionName);
		}

		public bool CheckAdIsReady(string adPositionName)
		{
			if (enableDebug)
			{
				Debug.Log("CheckAdIsReady : " + adPositionName);
			}
			bool isReady = javaObject.Call<bool>("CheckAdIsReady", adPositionName);
			return isReady;
		}

		public void CloseAds(string adPositioname)
		{
			if (enableDebug)
			{
				Debug.Log("CloseAds : " + adPositioname);
			}
			SendToJava("CloseAds", adPositioname);
		}

		public int GetVideoLimitOpenNum()
		{
			return javaObject.Call<int>("GetVideoLimitOpenNum");
		}

		private void OnAdsStatusChanged(string json)
		{
			if (enableDebug)
			{
				Debug.Log("OnAdsStatusChanged : " + json);
			}
			AdsStatusChanged statusChanged = json.FromJson<AdsStatusChanged>();
			if (AdsStatusChangeEvent != null)
			{
				AdsStatusChangeEvent.Invoke(statusChanged);
			}
		}

		private void OnAdsRequestAddGameCoin(string json)
		{
			if (enableDebug)
			{
				Debug.Log("OnAdsRequestAddGameCoin : " + json);
			}
			RequestAdsAddGameCoinResult result = json.FromJson<RequestAdsAddGameCoinResult>();
			if (RequestAdsAddGameCoinEvent != null)
			{
				RequestAdsAddGameCoinEvent.Invoke(result);
			}
		}

		private void OnAdsOpenResult(string json)
		{
			if (enableDebug)
			{
				Debug.Log("OnAdsOpenResult : " + json);
			}
			AdsOpenResult openResult = json.FromJson<AdsOpenResult>();
			if (AdsOpenResultEvent != null)
			{
				AdsOpenResultEvent.Invoke(openResult);
			}
		}

		public void SendEvent(string eventId)
		{
			SendToJava("SendEvent", eventId);
		}

		public void SendEvent(string eventId, string label)
		{
			SendToJava("SendEvent", eventId, label);
		}
		/// <summary>
		/// The event ID and attributes are sent together as one JSON string to the same Java method
		/// as the other overloads.
		/// </summary>
		public void SendEvent(
			string eventId,
			Dictionary<string, string> attributes)
		{
			EventInfo info = new EventInfo
			{
				eventId = eventId,
				attributes = attributes
			};
			string json = info.ToJson();
			SendToJava("SendEvent", json);
		}
		#endregion // (IServiceProvider)

		private void OnUserExchangeCode(string json)
		{
			ExchangeCodeResult result = json.FromJson<ExchangeCodeResult>();
		}

		/// <summary>
		/// Success and every other result both go to the listener with the pending purchase, which
		/// is then cleared. An empty error message is replaced by a fixed failure text.
		/// </summary>
		private void OnLaunchGoodsPay(string json)
		{
			if (enableDebug)
			{
				Debug.LogFormat(
					"OnPay, json={0}",
					json);
			}

			GoodsPayInfo info = json.FromJson<GoodsPayInfo>();
			if (info.result == GoodsPayInfo.PayResult.PaySuccess)
			{
				listener.OnPurchaseSucceeded(pendingProduct);
			}
			else
			{
				string message = info.errorMsg;
				if (string.IsNullOrEmpty(message))
				{
					message = "支付失败";
				}
				listener.OnPurchaseFailed(pendingProduct, message);
			}
			pendingProduct = null;
		}

		/// <summary>
		/// A true reply reports the exit itself; false asks the listener to show its own exit
		/// prompt.
		/// </summary>
		private void OnGameExit(string json)
		{
			bool result = json.FromJson<bool>();
			if (result)
			{
				listener.OnGameExit(result);
			}
			else
			{
				listener.OnShowGameExit();
			}
			
		}

		/// <summary>
		/// The Java call runs later on the UI thread, so this try only catches errors raised while
		/// posting the runnable, not errors inside the Java method.
		/// </summary>
		protected void SendToJava(string methodName, params object[] args)
		{
			try
			{
				mainActivity.Call("runOnUiThread", (AndroidJavaRunnable)(() =>
					{
						javaObject.Call(methodName, args);
					}));
			}
			catch (Exception exc)
			{
				Debug.LogException(exc);
			}
		}

		/// <summary>
		/// Replies whose method has no handler are dropped, with a warning only in debug mode.
		/// </summary>
		protected void NotifyCallback(string json)
		{
			JavaMessage message = json.FromJson<JavaMessage>();
			Action<string> handler;
			if (messageHandlers.TryGetValue(message.method, out handler))
			{
				handler(message.args);
			}
			else if (enableDebug)
			{
				Debug.LogWarningFormat(
					"Unhandled message, method={0}, args={1}",
					message.method,
					message.args);
			}
		}

		private static WBServiceProvider instance;

		/// <summary>
		/// AddComponent runs Awake at once, so the Java objects and handler table exist before the
		/// new instance is returned.
		/// </summary>
		private static WBServiceProvider CreateInstance()
		{
			var gameObject = new GameObject("WBServiceProvider");
			WBServiceProvider plugin = gameObject.AddComponent<WBServiceProvider>();

			return plugin;
		}

		private AndroidJavaClass javaClass;
		private AndroidJavaObject javaObject;
		private AndroidJavaObject mainActivity;
		private ProductDataCollection products;
		private IServiceProviderListener listener;
		private PurchaseArgs pendingProduct;
		private bool pluginInitialized;
		private bool enableDebug;
		private Dictionary<string, Action<string>> messageHandlers;
	}

	/// <summary>
	/// Serialized to JSON as the argument of LaunchGoodsPay.
	/// </summary>
	public class GoodsRequestInfo
	{
		public int productId;
		public string productName;
		public int payType;
		public string productDesc;
		public int productPrice;
		public string userdata;
	}

	/// <summary>
	/// Parsed from the OnLaunchGoodsPay reply; only PaySuccess counts as a successful purchase.
	/// </summary>
	public class GoodsPayInfo
	{
		public enum PayResult
		{
			PaySuccess,
			PayCancel,
			PayError,
			LoginTokenInvalid,
			Busy
		};
		public PayResult result;
		public string extendInfo;
		public string errorMsg;
	}

	public class ExchangeCodeResult
	{
		public string price;
		public string message;
		public string state;
	}
	public class AdsStatusChanged
	{
		public int adID;
		public int result;
		public int status;
	}
	public class AdsOpenResult
	{
		public int adID;
		public int result;
		public int status;
	}
	public class RequestAdsAddGameCoinResult
	{
		public int adID;
		public int result;
		public int num;
		public string reason;
	}

	public class EventInfo
	{
		public string eventId;
		public Dictionary<string, string> attributes;
	}
}
