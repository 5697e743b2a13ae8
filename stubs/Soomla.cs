// Stand-in of the Soomla store plug-in and the app store behind it. The market answers unpaid:
// BuyItem raises OnItemPurchaseStarted and OnMarketPurchaseStarted, then OnMarketPurchaseCancelled,
// and the balance stays 0. Only a test's own call (MarketStandIn) makes the market pay or gives the
// account an item it already owns; nothing in the game or the player does.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
	public interface IStoreAssets
	{
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public class MarketItem
	{
		public enum Consumable
		{
			NONCONSUMABLE,
			CONSUMABLE,
			SUBSCRIPTION
		}

		public string ProductId;

		/// <summary>
		/// The consumable kind and the price are dropped here; Soomla's MarketItem keeps both.
		/// </summary>
		public MarketItem(string product_id, Consumable consumable, double price)
		{
			ProductId = product_id;
		}
	}

	public class PurchaseType
	{
	}

	public class PurchaseWithMarket : PurchaseType
	{
		public MarketItem MarketItem;

		public PurchaseWithMarket(MarketItem market_item)
		{
			MarketItem = market_item;
		}
	}

	public class PurchasableVirtualItem
	{
		public string ID;
		public string Name;
		public PurchaseType PurchaseType;

		public string ItemId
		{
			get { return ID; }
		}
	}

	public class VirtualGood : PurchasableVirtualItem
	{
	}

	public class LifetimeVG : VirtualGood
	{
		/// <summary>
		/// The description is dropped here, where Soomla's virtual items keep it.
		/// </summary>
		public LifetimeVG(string name, string description, string item_id, PurchaseType purchase_type)
		{
			Name = name;
			ID = item_id;
			PurchaseType = purchase_type;
		}
	}

	public class VirtualCurrency
	{
	}

	public class VirtualCurrencyPack
	{
	}

	public class VirtualCategory
	{
	}

	public static class StoreEvents
	{
		public static event Action OnSoomlaStoreInitialized;
		public static event Action<PurchasableVirtualItem> OnMarketPurchaseStarted;
		public static event Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static event Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
		public static event Action<PurchasableVirtualItem> OnItemPurchaseStarted;
		public static event Action<PurchasableVirtualItem, string> OnItemPurchased;
		public static event Action OnRestoreTransactionsStarted;
		public static event Action<bool> OnRestoreTransactionsFinished;
		public static event Action<string> OnUnexpectedErrorInStore;

		internal static void Reset()
		{
			OnSoomlaStoreInitialized = null;
			OnMarketPurchaseStarted = null;
			OnMarketPurchase = null;
			OnMarketPurchaseCancelled = null;
			OnItemPurchaseStarted = null;
			OnItemPurchased = null;
			OnRestoreTransactionsStarted = null;
			OnRestoreTransactionsFinished = null;
			OnUnexpectedErrorInStore = null;
		}

		internal static void Initialized() { OnSoomlaStoreInitialized?.Invoke(); }
		internal static void MarketPurchaseStarted(PurchasableVirtualItem item) { OnMarketPurchaseStarted?.Invoke(item); }
		internal static void MarketPurchase(PurchasableVirtualItem item) { OnMarketPurchase?.Invoke(item, "", new Dictionary<string, string>()); }
		internal static void MarketPurchaseCancelled(PurchasableVirtualItem item) { OnMarketPurchaseCancelled?.Invoke(item); }
		internal static void ItemPurchaseStarted(PurchasableVirtualItem item) { OnItemPurchaseStarted?.Invoke(item); }
		internal static void ItemPurchased(PurchasableVirtualItem item) { OnItemPurchased?.Invoke(item, ""); }
		internal static void RestoreStarted() { OnRestoreTransactionsStarted?.Invoke(); }
		internal static void RestoreFinished(bool success) { OnRestoreTransactionsFinished?.Invoke(success); }
	}

	public static class StoreInfo
	{
		public static List<VirtualGood> Goods = new List<VirtualGood>();
	}

	// The app store's side, for tests only.
	public static class MarketStandIn
	{
		// Whether the market takes the payment when asked.
		public static bool Pays;
		// Items the account bought before, which a restore gives back.
		public static readonly HashSet<string> Owned = new HashSet<string>();
	}

	public static class StoreInventory
	{
		internal static readonly Dictionary<string, int> s_Balances = new Dictionary<string, int>();

		public static int GetItemBalance(string item_id)
		{
			return s_Balances.TryGetValue(item_id, out int balance) ? balance : 0;
		}

		public static bool CanAfford(string item_id)
		{
			return GetItemBalance(item_id) > 0;
		}

		public static void BuyItem(string item_id)
		{
			PurchasableVirtualItem item = StoreInfo.Goods.Find(good => good.ItemId == item_id);
			StoreEvents.ItemPurchaseStarted(item);
			StoreEvents.MarketPurchaseStarted(item);
			if (!MarketStandIn.Pays)
			{
				StoreEvents.MarketPurchaseCancelled(item);
				return;
			}
			MarketStandIn.Owned.Add(item_id);
			s_Balances[item_id] = 1;
			StoreEvents.MarketPurchase(item);
			StoreEvents.ItemPurchased(item);
		}
	}

	public static class SoomlaStore
	{
		private static bool s_Init;

		internal static void Reset()
		{
			s_Init = false;
			StoreEvents.Reset();
			StoreInfo.Goods.Clear();
			StoreInventory.s_Balances.Clear();
			MarketStandIn.Pays = false;
			MarketStandIn.Owned.Clear();
		}

		public static bool s_Initialized()
		{
			return s_Init;
		}

		// Keeps the assets' goods, then restores transactions as the store does at start.
		public static void Initialize(IStoreAssets assets)
		{
			StoreInfo.Goods = new List<VirtualGood>(assets.GetGoods());
			s_Init = true;
			StoreEvents.Initialized();
			RestoreTransactions();
		}

		/// <summary>
		/// This finishes at once, always with success and with no call to the market, where
		/// Soomla's restore waits for the market's answer before it raises
		/// OnRestoreTransactionsFinished.
		/// </summary>
		public static void RestoreTransactions()
		{
			StoreEvents.RestoreStarted();
			foreach (string item_id in MarketStandIn.Owned)
				StoreInventory.s_Balances[item_id] = 1;
			StoreEvents.RestoreFinished(true);
		}

		/// <summary>
		/// Empty here; Soomla's starts the in-app billing service in the background on Android, and
		/// its StopIabServiceInBg below stops it.
		/// </summary>
		public static void StartIabServiceInBg()
		{
		}

		public static void StopIabServiceInBg()
		{
		}
	}
}
