/*
 * Indexes ProductData by productID. AddProductData fills it, and a lookup of an unknown ID logs a
 * warning and returns the default value.
 */
using System.Collections.Generic;
using UnityEngine;
using Gravity.Chicken;

namespace Gravity.Platform{
	///<summary>
	/// 商品数据集合
	///</summary>
	public class ProductDataCollection
	{
		public ProductDataCollection ()
		{
			products = new Dictionary<string, ProductData> ();
		}

		Dictionary<string,ProductData> products;

		public Dictionary<string, ProductData> Products
		{
			get { return products; }
		}
		
		public void AddProductData(ProductData data)
		{
			// Dictionary.Add throws on a repeated productID, so each ID can be added only once.
			products.Add (data.productID,data);
		}
		
		public ProductData GetProductDataByProductID (string productID)
		{
            
			ProductData product;
			if ( !products.TryGetValue (productID, out product))
			{
				Debug.LogWarningFormat ("Invalid product ID {0}", productID);
			}
			return product;
		}


	}
}
