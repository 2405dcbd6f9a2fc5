using System;
using UnityEngine.Purchasing;

/// <summary>
/// A product of the store, as listed in Resources/IAPProduct.json; value is the coins of a coin pack.
/// </summary>
[Serializable]
public class IAPItem
{
	public string productID;
	public ProductType productType;
	public int value;
}
