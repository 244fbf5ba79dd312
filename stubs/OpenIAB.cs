// Stand-in for the OpenIAB billing plugin (not a store): it answers unpaid. A purchase fails unless a
// test's own call has set TestPays; what it sold is kept for queryInventory, consumeProduct and
// restoreTransactions.
using System;
using System.Collections.Generic;

namespace OnePF
{
    public enum OptionsVerifyMode
    {
        VERIFY_EVERYTHING,
        VERIFY_SKIP,
        VERIFY_ONLY_KNOWN
    }

    public enum SearchStrategy
    {
        INSTALLER,
        BEST_FIT,
        INSTALLER_THEN_BEST_FIT
    }

    public class Options
    {
        public int checkInventoryTimeoutMs;
        public int discoveryTimeoutMs;
        public bool checkInventory;
        public OptionsVerifyMode verifyMode;
        public string[] prefferedStoreNames;
        public string[] availableStoreNames;
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
        public SearchStrategy storeSearchStrategy;
    }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    public class SkuDetails
    {
        public string Sku { get; set; }
        public string Price { get; set; }
    }

    public class Purchase
    {
        public string Sku { get; set; }

        public override string ToString()
        {
            return "Purchase " + Sku;
        }
    }

    public class Inventory
    {
        readonly List<Purchase> purchases;

        internal Inventory(List<Purchase> purchases)
        {
            this.purchases = purchases;
        }

        /// <summary>
        /// Always empty here, while OpenIAB lists the store's SKU details.
        /// </summary>
        public List<SkuDetails> GetAllAvailableSkus()
        {
            return new List<SkuDetails>();
        }

        public List<Purchase> GetAllPurchases()
        {
            return purchases;
        }

        public override string ToString()
        {
            return "Inventory: " + purchases.Count + " purchases";
        }
    }

    public static class OpenIAB
    {
        // Only a test's own call sets this.
        public static bool TestPays;

        static readonly Dictionary<string, string> appSkus = new Dictionary<string, string>();
        static readonly List<Purchase> sold = new List<Purchase>();

        /// <summary>
        /// storeName is ignored, so one mapping serves every store, while OpenIAB keeps a mapping
        /// per store.
        /// </summary>
        public static void mapSku(string sku, string storeName, string storeSku)
        {
            appSkus[storeSku] = sku;
        }

        // The store answers with the app's own SKU, whichever of the two it was asked with.
        static string AppSku(string sku)
        {
            string appSku;
            return appSkus.TryGetValue(sku, out appSku) ? appSku : sku;
        }

        /// <summary>
        /// The options are ignored and billing is always reported as supported. OpenIAB connects to
        /// a store first and may report billing as unsupported.
        /// </summary>
        public static void init(Options options)
        {
            OpenIABEventManager.Raise(OpenIABEventManager.billingSupportedEvent);
        }

        /// <summary>
        /// The SKUs asked for are ignored. The inventory holds every purchase made here and not yet
        /// consumed.
        /// </summary>
        public static void queryInventory(string[] skus)
        {
            OpenIABEventManager.Raise(OpenIABEventManager.queryInventorySucceededEvent, new Inventory(new List<Purchase>(sold)));
        }

        public static void purchaseProduct(string sku)
        {
            if (!TestPays)
            {
                OpenIABEventManager.Raise(OpenIABEventManager.purchaseFailedEvent, 1, "Stand-in store: " + sku + " was not paid");
                return;
            }
            Purchase purchase = new Purchase { Sku = AppSku(sku) };
            sold.Add(purchase);
            OpenIABEventManager.Raise(OpenIABEventManager.purchaseSucceededEvent, purchase);
        }

        public static void consumeProduct(Purchase purchase)
        {
            if (sold.Remove(purchase))
            {
                OpenIABEventManager.Raise(OpenIABEventManager.consumePurchaseSucceededEvent, purchase);
            }
            else
            {
                OpenIABEventManager.Raise(OpenIABEventManager.consumePurchaseFailedEvent, "Stand-in store: no such purchase");
            }
        }

        public static void restoreTransactions()
        {
            foreach (Purchase purchase in sold.ToArray())
            {
                OpenIABEventManager.Raise(OpenIABEventManager.transactionRestoredEvent, purchase.Sku);
            }
        }
    }
}

public static class OpenIABEventManager
{
    public static Action billingSupportedEvent;
    public static Action<string> billingNotSupportedEvent;
    public static Action<OnePF.Inventory> queryInventorySucceededEvent;
    public static Action<string> queryInventoryFailedEvent;
    public static Action<OnePF.Purchase> purchaseSucceededEvent;
    public static Action<int, string> purchaseFailedEvent;
    public static Action<OnePF.Purchase> consumePurchaseSucceededEvent;
    public static Action<string> consumePurchaseFailedEvent;
    public static Action<string> transactionRestoredEvent;

    internal static void Raise(Action handler)
    {
        if (handler != null) handler();
    }

    internal static void Raise<T>(Action<T> handler, T arg)
    {
        if (handler != null) handler(arg);
    }

    internal static void Raise<T1, T2>(Action<T1, T2> handler, T1 arg1, T2 arg2)
    {
        if (handler != null) handler(arg1, arg2);
    }
}
