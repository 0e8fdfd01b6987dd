// Stand-in for Unity Analytics: events are logged.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public enum Gender { }

	public enum AnalyticsResult { Ok }

	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string name, IDictionary<string, object> data)
		{
			string text = "";
			if (data != null) foreach (KeyValuePair<string, object> p in data) text += " " + p.Key + "=" + p.Value;
			return Log("event " + name + text);
		}

		public static AnalyticsResult SetUserBirthYear(int year) { return Log("birth year " + year); }
		public static AnalyticsResult SetUserGender(Gender gender) { return Log("gender " + gender); }

		public static AnalyticsResult Transaction(string productId, decimal amount, string currency)
		{
			return Log("transaction " + productId + " " + amount + " " + currency);
		}

		public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receipt, string signature)
		{
			return Transaction(productId, amount, currency);
		}

		/// <summary>
		/// Every call only logs and answers Ok, where Unity Analytics can answer errors such as
		/// NotInitialized.
		/// </summary>
		static AnalyticsResult Log(string text)
		{
			Debug.Log("[analytics] " + text);
			return AnalyticsResult.Ok;
		}
	}
}
