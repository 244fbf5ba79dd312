using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using OnePF;
using UnityEngine;
using Xunit;

public class BillingTests : EngineTest
{
    readonly List<string> purchased = new List<string>();

    public BillingTests()
    {
        OpenIAB.TestPays = false;
        ((IList)typeof(OpenIAB).GetField("sold", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        PluginInterface.products = new List<PluginInterface.AVIAP> { Product("noads", false), Product("hints", true) };
        PluginInterface.BillingInstance.Create();
    }

    PluginInterface.AVIAP Product(string name, bool consumable)
    {
        return new PluginInterface.AVIAP { name = name, androidSKU = "sku." + name, consumable = consumable, onPurchase = () => purchased.Add(name) };
    }

    [Fact]
    public void The_store_starts_with_the_inventory_and_an_unpaid_purchase_fails()
    {
        Assert.Contains("AV IAP OnQueryInventorySucceededEvent", Log);

        PluginInterface.BillingInstance.RequestPurchase(PluginInterface.products[0]);
        Assert.Contains("AV IAP OnPurchaseFailedEvent", Log);
        Assert.Empty(purchased);
        Assert.False(PluginInterface.products[0].HasBeenPurchased());
    }

    [Fact]
    public void Paid_purchases_mark_the_non_consumable_consume_the_consumable_and_restore()
    {
        OpenIAB.TestPays = true;
        PluginInterface.BillingInstance.RequestPurchase(PluginInterface.products[0]);
        PluginInterface.BillingInstance.RequestPurchase(PluginInterface.products[1]);
        Assert.Equal(new[] { "noads", "hints" }, purchased);
        Assert.Equal(1, PlayerPrefs.GetInt("AVPurchasesku.noads"));
        Assert.Contains("Consume Success", Log);

        PluginInterface.BillingInstance.RestorePurchases();
        Assert.Equal(new[] { "noads", "hints", "noads" }, purchased);
    }
}
