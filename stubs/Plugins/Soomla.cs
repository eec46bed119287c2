// Stand-in for the Soomla store plug-in, the billing service. It answers unpaid: buying completes
// no purchase, restoring finds nothing, and every balance is 0; only a test's own call gives a
// balance (StoreInventory.GiveItem) or raises StoreEvents.OnItemPurchased.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Soomla.Store {
  public interface IStoreAssets {
    int GetVersion();
    VirtualCurrency[] GetCurrencies();
    VirtualGood[] GetGoods();
    VirtualCurrencyPack[] GetCurrencyPacks();
    VirtualCategory[] GetCategories();
  }

  public class VirtualItem(string name, string description, string itemId) {
    public string Name = name, Description = description, ItemId = itemId;
  }

  public class VirtualCurrency(string name, string description, string itemId) : VirtualItem(name, description, itemId);

  public class PurchaseWithMarket(string productId, double price) {
    public string ProductId = productId;
    public double Price = price;
  }

  public class PurchasableVirtualItem(string name, string description, string itemId, PurchaseWithMarket purchaseType) : VirtualItem(name, description, itemId) {
    public PurchaseWithMarket PurchaseType = purchaseType;
  }

  public class VirtualGood(string name, string description, string itemId, PurchaseWithMarket purchaseType) : PurchasableVirtualItem(name, description, itemId, purchaseType);

  public class LifetimeVG(string name, string description, string itemId, PurchaseWithMarket purchaseType) : VirtualGood(name, description, itemId, purchaseType);

  public class VirtualCurrencyPack { }

  public class VirtualCategory { }

  public static class StoreEvents {
    public static Action<PurchasableVirtualItem, string> OnItemPurchased;
    public static Action OnSoomlaStoreInitialized;
  }

  public static class SoomlaStore {
    static IStoreAssets assets;

    public static void Initialize(IStoreAssets storeAssets) {
      assets = storeAssets;
      StoreEvents.OnSoomlaStoreInitialized?.Invoke();
    }

    public static void StartIabServiceInBg() {
      Debug.Log("Store: billing service started");
    }

    public static void StopIabServiceInBg() {
      Debug.Log("Store: billing service stopped");
    }

    public static void RestoreTransactions() {
      // Nothing is asked of the market here; the real call looks up earlier purchases.
      Debug.Log("Store: no purchases to restore");
    }

    public static void BuyMarketItem(string productId, string payload) {
      var good = assets.GetGoods().First(g => g.PurchaseType.ProductId == productId);
      // No purchase flow starts and OnItemPurchased is never raised here; the real store charges
      // through the market and raises it on success.
      Debug.Log("Store: " + good.Name + " not bought, nothing was paid");
    }
  }

  public static class StoreInventory {
    static Dictionary<string, int> balances = new Dictionary<string, int>();

    public static int GetItemBalance(string itemId) => balances.GetValueOrDefault(itemId);

    public static void GiveItem(string itemId, int amount) {
      balances[itemId] = GetItemBalance(itemId) + amount;
    }
  }
}
