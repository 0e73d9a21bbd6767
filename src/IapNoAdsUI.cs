using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The remove-ads purchase button, showing the price of its store item.
/// </summary>
public class IapNoAdsUI : MonoBehaviour
{
	[SerializeField] IapItem m_Item;
	[SerializeField] Text m_Price;

	/// <summary>
	/// Prices are in US dollars, e.g. 2.99 shows as "$2.99".
	/// </summary>
	public void SetData()
	{
		m_Price.text = "$" + m_Item.Price.ToString("0.00", CultureInfo.InvariantCulture);
	}
}
