/*
 * Stand-in for the Unibill billing plug-in; no store answers here. Initialise reads the product
 * inventory shipped under Resources (unibillInventory.txt: "id|title|description" lines). Prices
 * are unknown, so localizedPriceString stays empty. Every purchase answers unpaid: it is printed
 * as not completed and onPurchaseComplete is never raised. A restore finds nothing to restore.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PurchasableItem
{
    public string Id { get; internal set; }
    public string localizedTitle { get; internal set; }
    public string localizedDescription { get; internal set; }
    public string localizedPriceString { get; internal set; }
}

public static class Unibiller
{
    static Dictionary<string, PurchasableItem> _items = new Dictionary<string, PurchasableItem>();

    public static bool Initialised { get; private set; }

    public static event Action<PurchasableItem> onPurchaseComplete;
    public static event Action<bool> onTransactionsRestored;

    public static void Initialise() {
        foreach (string line in Resources.Load("unibillInventory").text.Split('\n')) {
            string[] fields = line.Trim().Split('|');
            if (fields.Length != 3) continue;
            PurchasableItem item = new PurchasableItem();
            item.Id = fields[0];
            item.localizedTitle = fields[1];
            item.localizedDescription = fields[2];
            item.localizedPriceString = string.Empty;
            _items[item.Id] = item;
        }
        Initialised = true;
    }

    public static PurchasableItem GetPurchasableItemById(string id) {
        PurchasableItem item;
        return _items.TryGetValue(id, out item) ? item : null;
    }

    public static void initiatePurchase(string id) {
        Console.WriteLine("[billing] purchase of " + id + " not completed");
    }

    public static void restoreTransactions() {
        Console.WriteLine("[billing] restore: nothing to restore");
        if (onTransactionsRestored != null) onTransactionsRestored(true);
    }
}
