using System.Collections.Generic;
using UnityEngine;

namespace Cute
{
	/// <summary>
	/// Attribution events (sign-up, purchases) for the Adjust service. The Adjust SDK is not
	/// linked into this build, so events are not sent: they are kept here in order, with the
	/// viewer they belong to.
	/// </summary>
	public static class AdjustManager
	{
		private class TrackedEvent
		{
			public string Name;
			public int ViewerId;
			public double Revenue;
			public string Currency = "";
			public string OrderId = "";
			public string ProductName = "";
			public string ProductId = "";
		}

		private const string EVENT_VIEWER_ID = "viewer_id";
		private const string EVENT_PAYMENT = "payment";

		private static readonly List<TrackedEvent> _events = new List<TrackedEvent>();

		/// <summary>
		/// Records the viewer id given at sign-up.
		/// </summary>
		public static void ViewerIDEvent()
		{
			Track(new TrackedEvent { Name = EVENT_VIEWER_ID, ViewerId = Certification.ViewerId });
		}

		/// <summary>
		/// Records a finished purchase with its revenue. A purchase with no order id is not
		/// recorded, so a purchase counts once.
		/// </summary>
		public static void PaymentEvent(double price, string currencyCode, string orderId, string productName, string productId)
		{
			if (string.IsNullOrEmpty(orderId))
			{
				return;
			}
			foreach (TrackedEvent e in _events)
			{
				if (e.Name == EVENT_PAYMENT && e.OrderId == orderId)
				{
					return;
				}
			}
			Track(new TrackedEvent
			{
				Name = EVENT_PAYMENT,
				ViewerId = Certification.ViewerId,
				Revenue = price,
				Currency = currencyCode ?? "",
				OrderId = orderId,
				ProductName = productName ?? "",
				ProductId = productId ?? "",
			});
		}

		private static void Track(TrackedEvent e)
		{
			_events.Add(e);
			Debug.Log("AdjustManager: Adjust is not available, event kept: " + e.Name);
		}
	}
}
