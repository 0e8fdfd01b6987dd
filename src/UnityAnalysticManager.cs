/*
 * A lazily created singleton that passes custom events, purchase transactions, and user gender and
 * birth year straight to Unity Analytics, adding no checks or buffering of its own. UIUpgradeCard
 * uses CustomEvent to record upgrade purchases.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;


public class UnityAnalysticManager 
{
	private static UnityAnalysticManager _shared = null;
	public static UnityAnalysticManager Shared {
		get {
			if (_shared == null) {
				_shared = new UnityAnalysticManager ();
			}
			return _shared;
		}
	}

	public void CustomEvent(string event_name, Dictionary<string, object> event_data)
	{
		Analytics.CustomEvent(event_name, event_data);
	}

	public void Transaction(string productId, decimal amount, string currency)
	{
		Analytics.Transaction(productId, amount, currency);
	}

	/// <summary>
	/// This overload also passes the store receipt and its signature to Analytics.Transaction.
	/// </summary>
	public void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
	{
		Analytics.Transaction(productId, amount, currency, receiptPurchaseData, signature);
	}

	public void SetGender(Gender g)
	{
		Analytics.SetUserGender(g);
	}

	public void SetBirthYear(int year)
	{
		Analytics.SetUserBirthYear(year);
	}
}
