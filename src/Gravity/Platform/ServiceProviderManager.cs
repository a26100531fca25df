/*
 * Fronts a single IServiceProvider for the game. Awake creates the product collection and takes
 * the provider. Init hands the provider this manager as listener plus the products, so Init
 * belongs after Awake and before purchases or price lookups. Requests such as Purchase, RateGame
 * or ExitGame are forwarded to the provider. The provider's callbacks come back through the
 * listener methods, and each one is turned into the matching C# event, raised only when it has
 * subscribers.
 */
using System;
using UnityEngine;
using Gravity.Platform.Android;
using Gravity.Chicken;
namespace Gravity.Platform
{
	/// <summary>
	/// 渠道管理器。
	/// </summary>
	public class ServiceProviderManager : MonoBehaviour,IServiceProviderListener
	{
		static ServiceProviderManager instance;

		IServiceProvider currentSP;
		ProductDataCollection products;

		public event Action<PurchaseArgs> PurchaseSucceeded;
		public event Action<PurchaseArgs,string> PurchaseFailed;
		public event Action<PurchaseArgs> RestoreProductItem;
		public event Action StoreInitCompleted;
		public event Action<bool> StartRecordComplete;
		public event Action<bool> StopRecordComplete;
		public event Action<bool> OnGameExitComplete;
		public event Action OnShowGameExitComplete;
		
		public IServiceProvider CurrentSP {
			get { return currentSP;}
		}

		public ProductDataCollection Products{
			get { return products; }
		}

		public static ServiceProviderManager Instance {
			get {
				if(!instance){
					// When the static field is unset, for example after OnDisable cleared it, the
					// scene is searched. The result can still be null after the log line.
					instance = FindObjectOfType(typeof(ServiceProviderManager)) as ServiceProviderManager;
					if(!instance){
						Debug.Log("Can not find PlatformManager instance");
					}
				}
				return instance;
			}
		}

		void OnDisable() {
			// Awake does not run again when the component is re-enabled, so the search in Instance
			// is what restores the reference.
			instance = null;
		}

		void Awake(){
			instance = this;

			products = new ProductDataCollection();
			currentSP = CreateServiceProvider();
		}


		IServiceProvider CreateServiceProvider(){
			// The provider is fixed here rather than chosen per platform.
			return WBServiceProvider.Instance;
		}

		public void Init(){
		    currentSP.Setup(this, products);
		}
		
		/// <summary>
		/// 当进程初始化（如 Google play Store, Apple Store, MyCardStore）完成时调用。
		/// </summary>
		public void OnInitialized(){
			if (StoreInitCompleted != null) {
				StoreInitCompleted();
			}
		}
		
		/// <summary>
		/// 购买指定产品。
		/// </summary>
		/// <param name="product">产品ID.</param>
		public void Purchase(PurchaseArgs product){
			// If the provider is not ready, the purchase fails at once through OnPurchaseFailed.
			// PurchaseFailed subscribers then get the localized text as the error.
			if (!currentSP.IsReady)
			{
				var message = Localization.Instance.Get(1215);
				Debug.Log(message);
				OnPurchaseFailed(product,message);
                return;
			}
			currentSP.Purchase (product);
		}
		
		/// <summary>
		/// 恢复指定类型的产品，用于恢复所有的非消耗品。
		/// </summary>
		public void RestorePurchases(){
			currentSP.RestorePurchases ();
		}

		/// <summary>
		/// 应用评分
		/// </summary>
		public void RateGame(){
			currentSP.RateGame();
		}

		/// <summary>
		/// 显示论坛web界面
		/// </summary>
		public void ShowForum(){
			currentSP.ShowForum();
		}

		/// <summary>
		/// 截屏录屏相关方法
		/// </summary>
		public void StartRecord(){
			currentSP.StartRecord();
		}

		/// <summary>
		/// 截屏录屏相关方法
		/// </summary>
		public void StopRecording(){
			currentSP.StopRecording();
		}

		/// <summary>
		/// 获取指定商品的本地化价格
		/// </summary>
		public string GetLocalizedPriceString(string productID)
		{
            // The text comes straight from the provider. DummyServiceProvider, for instance, gives
            // "$ 0.99" for a defaultPrice of 0.99.
            var priceString =  currentSP.GetLocalizedPriceString(productID);
			return priceString;
		}
		
		/// <summary>
		/// 退出游戏
		/// </summary>
		public void ExitGame(){
			currentSP.ExitGame();
		}

		#region Callback

        /// <summary>
		/// 支付失败回调，事件会带回出错消息
		/// </summary>
		/// <param name="product">Product.</param>
		/// <param name="error">Error.</param>
		public void OnPurchaseFailed(PurchaseArgs product, string error){

			// Each callback checks for null so that nothing is thrown when no handler is
			// subscribed.
			if (PurchaseFailed != null) {
				PurchaseFailed(product,error);
			}
		}
		
		/// <summary>
		/// 支付成功
		/// </summary>
		/// <param name="product">Product.</param>
		public void OnPurchaseSucceeded(PurchaseArgs product){
			if (PurchaseSucceeded != null)
			{
				PurchaseSucceeded(product);
			}
		}
		
		/// <summary>
		/// 恢复指定类型的产品，用于恢复所有的非消耗品。
		/// </summary>
		/// <param name="product">Product.</param>
		public void OnRestoreProductItem(PurchaseArgs product){
			if (RestoreProductItem != null)
			{
				RestoreProductItem(product);
			}
		}

		public void OnStartRecord(bool success){
			if (StartRecordComplete != null)
			{
				StartRecordComplete(success);
			}
		}
		
		public void OnStopRecord(bool success){
			if (StopRecordComplete != null)
			{
				StopRecordComplete(success);
			}
		}
		
		/// <summary>
		/// isExit passes through unchanged to OnGameExitComplete subscribers.
		/// </summary>
		public void OnGameExit(bool isExit){
			if (OnGameExitComplete != null)
			{
				OnGameExitComplete(isExit);
			}
		}

		public void OnShowGameExit(){
			if (OnShowGameExitComplete != null)
			{
				OnShowGameExitComplete();
			}
		}

		#endregion
	}
}
