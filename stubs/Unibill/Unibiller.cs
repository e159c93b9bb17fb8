// Stand-in for the Unibill in-app purchase plugin (Unibiller and its types): no store; it initialises with the SKUs asked, and every purchase fails unpaid unless a test sets TestPaidReceipt.
using System;
using System.Collections.Generic;
using System.Globalization;
using Unibill;
using UnityEngine;
using UnityStubs;

public enum UnibillState
{
	SUCCESS,
	INITIALISED,
	INITIALISED_WITH_ERRORS,
	FAILED_TO_INITIALISE,
}

public enum UnibillError
{
	UNIBILLER_NO_PURCHASABLE_ITEMS,
}

public enum PurchaseType
{
	Consumable,
	NonConsumable,
	Subscription,
}

public class PurchasableItem
{
	internal PurchasableItem(string id, PurchaseType type)
	{
		Id = id;
		PurchaseType = type;
		// No store to price it: the price is unknown (0), in the machine's currency.
		priceInLocalCurrency = 0m;
		isoCurrencySymbol = RegionInfo.CurrentRegion.ISOCurrencySymbol;
	}

	public string Id { get; private set; }
	public PurchaseType PurchaseType { get; private set; }
	public decimal priceInLocalCurrency { get; private set; }
	public string isoCurrencySymbol { get; private set; }

	public override string ToString() { return Id; }
}

public static class Unibiller
{
	// Set only by a test's own call: purchases then complete with this receipt instead of failing unpaid.
	public static string TestPaidReceipt;

	private static PurchasableItem[] s_Items = new PurchasableItem[0];
	private static UnibillError[] s_Errors = new UnibillError[0];

	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static event Action<PurchaseFailedEvent> onPurchaseFailed;

	public static bool Initialised { get; private set; }
	public static UnibillError[] Errors { get { return s_Errors; } }
	public static PurchasableItem[] AllPurchasableItems { get { return s_Items; } }

	public static Unibill.Impl.BillingPlatform BillingPlatform
	{
		get
		{
			switch (Application.platform)
			{
				case RuntimePlatform.Android: return Unibill.Impl.BillingPlatform.GooglePlay;
				case RuntimePlatform.IPhonePlayer: return Unibill.Impl.BillingPlatform.AppleAppStore;
				default: return Unibill.Impl.BillingPlatform.UnityEditor;
			}
		}
	}

	/// <summary>
	/// Items here come only from runtimeProducts, whereas Unibill also loads the items defined in
	/// its inventory configuration. In this stub, a null or empty list therefore always ends in
	/// FAILED_TO_INITIALISE.
	/// </summary>
	public static void Initialise(List<ProductDefinition> runtimeProducts)
	{
		ServiceCallbacks.NextFrame(() =>
		{
			List<PurchasableItem> items = new List<PurchasableItem>();
			if (runtimeProducts != null)
				foreach (ProductDefinition product in runtimeProducts) items.Add(new PurchasableItem(product.PlatformSpecificId, product.Type));
			s_Items = items.ToArray();
			UnibillState state;
			if (items.Count == 0)
			{
				s_Errors = new[] { UnibillError.UNIBILLER_NO_PURCHASABLE_ITEMS };
				state = UnibillState.FAILED_TO_INITIALISE;
			}
			else
			{
				s_Errors = new UnibillError[0];
				Initialised = true;
				state = UnibillState.INITIALISED;
			}
			if (onBillerReady != null) onBillerReady(state);
		});
	}

	public static void initiatePurchase(PurchasableItem purchasable)
	{
		string receipt = TestPaidReceipt;
		ServiceCallbacks.NextFrame(() =>
		{
			if (!Initialised || Array.IndexOf(s_Items, purchasable) < 0)
			{
				if (onPurchaseFailed != null) onPurchaseFailed(new PurchaseFailedEvent(purchasable, PurchaseFailureReason.ItemUnavailable, "Unibill is not initialised with this item."));
			}
			else if (receipt == null)
			{
				if (onPurchaseFailed != null) onPurchaseFailed(new PurchaseFailedEvent(purchasable, PurchaseFailureReason.PaymentDeclined, "No store: the purchase is not paid."));
			}
			else
			{
				if (onPurchaseCompleteEvent != null) onPurchaseCompleteEvent(new PurchaseEvent(purchasable, receipt));
			}
		});
	}
}

namespace Unibill
{
	public class ProductDefinition
	{
		public ProductDefinition(string platformSpecificId, PurchaseType type)
		{
			PlatformSpecificId = platformSpecificId;
			Type = type;
		}

		public string PlatformSpecificId { get; private set; }
		public PurchaseType Type { get; private set; }
	}

	public enum PurchaseFailureReason
	{
		ItemUnavailable,
		PaymentDeclined,
		UserCancelled,
	}

	public class PurchaseEvent
	{
		internal PurchaseEvent(PurchasableItem purchasedItem, string receipt)
		{
			PurchasedItem = purchasedItem;
			Receipt = receipt;
		}

		public PurchasableItem PurchasedItem { get; private set; }
		public string Receipt { get; private set; }
	}

	public class PurchaseFailedEvent
	{
		internal PurchaseFailedEvent(PurchasableItem purchasedItem, PurchaseFailureReason reason, string message)
		{
			PurchasedItem = purchasedItem;
			Reason = reason;
			Message = message;
		}

		public PurchasableItem PurchasedItem { get; private set; }
		public PurchaseFailureReason Reason { get; private set; }
		public string Message { get; private set; }
	}
}

namespace Unibill.Impl
{
	public enum BillingPlatform
	{
		GooglePlay,
		AppleAppStore,
		UnityEditor,
	}
}
