/*
 * Contract for platform channel services such as purchases, rating and exit; Setup supplies the
 * listener for results and the product list.
 */
namespace Gravity.Platform
{
	/// <summary>
	/// 渠道服务：支付、退出、评分等平台功能。
	/// </summary>
	public interface IServiceProvider
	{
		bool IsReady { get; }

		void Setup(IServiceProviderListener listener, ProductDataCollection products);

		void Purchase(PurchaseArgs product);

		void RestorePurchases();

		void RateGame();

		void ShowForum();

		void StartRecord();

		void StopRecording();

		string GetLocalizedPriceString(string productID);

		void ExitGame();
	}
}
