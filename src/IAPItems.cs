using System;
using System.Collections.Generic;

/// <summary>
/// The content of Resources/IAPProduct.json.
/// </summary>
[Serializable]
public class IAPItems
{
	public List<IAPItem> data;
}
