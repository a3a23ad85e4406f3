// Stand-in for Unity Analytics (see README): the events the game reports are written to the log.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void SetUserId(string userId) { Debug.Log("Analytics: user id " + userId); }

		/// <summary>
		/// Here events are only written to the log and nothing is returned, while Unity Analytics
		/// sends them to its service and returns an AnalyticsResult.
		/// </summary>
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			string data = eventData == null ? "" : string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value).ToArray());
			Debug.Log("Analytics: event " + customEventName + " {" + data + "}");
		}

		public static void Transaction(string productId, decimal amount, string currency)
		{
			Transaction(productId, amount, currency, null, null);
		}

		public static void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
		{
			Debug.Log("Analytics: transaction " + productId + " " + amount + " " + currency + (receiptPurchaseData != null ? " (receipt)" : ""));
		}
	}
}
