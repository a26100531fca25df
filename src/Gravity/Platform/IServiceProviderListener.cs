/*
 * Callbacks from a channel service: purchase success, purchase failure with an error, and
 * game-exit events.
 */
namespace Gravity.Platform
{
	/// <summary>
	/// 渠道服务的回调接收者。
	/// </summary>
	public interface IServiceProviderListener
	{
		void OnPurchaseSucceeded(PurchaseArgs product);

		void OnPurchaseFailed(PurchaseArgs product, string error);

		void OnGameExit(bool isExit);

		void OnShowGameExit();
	}
}
