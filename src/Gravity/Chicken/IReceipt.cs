namespace Gravity.Chicken
{
    /// <summary>
    /// 表示内购商品的信息。
    /// </summary>
    public interface IReceipt
    {
        /// <summary>
        /// 内购所使用的货币码（参考ISO 4217）。
        /// 示例：USD（美元）
        /// </summary>
        string CurrencyCode { get; }

        /// <summary>
        /// 格式化后的内购商品价格。
        /// </summary>
        string FormattedPrice { get; }

        /// <summary>
        /// 内购商品价格。
        /// </summary>
        double Price { get; }

        /// <summary>
        /// 内购商品编号。
        /// </summary>
        string ProductID { get; }

        /// <summary>
        /// Store or channel name that reports the purchase; each IReceipt implementation defines
        /// what values it uses.
        /// </summary>
        string Vendor { get; }
    }
}
