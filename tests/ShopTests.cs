using System;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
    // A fresh start: own save folder, the shop data as Init loads it, the `_menu` scene's Purchaser.
    static void StartShop()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "shop_" + Guid.NewGuid().ToString("N")));
        Runtime.Reset();
        Purchaser.store = null;
        ShopData.Load();
        new GameObject("Purchaser").AddComponent<Purchaser>();
        Runtime.Step(0.02f);
    }

    [Fact]
    public void UnpaidPurchaseLeavesProductUnbought()
    {
        StartShop();
        Assert.True(Purchaser.IsInitialized());
        Assert.NotNull(Purchaser.store.products.WithID(Purchaser.product_noads));
        Assert.Equal(ProductStatus.ready, ShopData.current.product_noads);

        Purchaser.current.BuyNoAds();
        Runtime.Step(0.02f);

        Assert.Equal(ProductStatus.ready, ShopData.current.product_noads);
        ShopData.Load();
        Assert.Equal(ProductStatus.ready, ShopData.current.product_noads);
    }

    [Fact]
    public void TestPaidPurchaseMarksProductBoughtAndSavesIt()
    {
        StartShop();
        UnityPurchasing.TestOnlyPays = true;
        try { Purchaser.current.BuyNoAds(); }
        finally { UnityPurchasing.TestOnlyPays = false; }

        Assert.Equal(ProductStatus.owned, ShopData.current.product_noads);
        ShopData.Load();
        Assert.Equal(ProductStatus.owned, ShopData.current.product_noads);

        // the next start keeps it owned
        Runtime.Reset();
        new GameObject("Purchaser").AddComponent<Purchaser>();
        Runtime.Step(0.02f);
        Assert.Equal(ProductStatus.owned, ShopData.current.product_noads);
    }
}
