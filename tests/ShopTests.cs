using System;
using System.IO;
using System.Linq;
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
    public void ShopTabBuyAnswersUnpaid()
    {
        TestHost.Start();
        string screen = TestHost.Click("SHOP");
        Assert.Contains("Menu_Shop/text_noAdsPrice: 0.99 USD", screen);
        string buy = screen.Split('\n').Single(x => x.Contains("btn_buyNoAds"));
        Assert.DoesNotContain("(off)", buy);

        Assert.Contains(buy, TestHost.Do("click btn_buyNoAds"));
        Assert.Equal(ProductStatus.ready, ShopData.current.product_noads);
        ShopData.Load();
        Assert.Equal(ProductStatus.ready, ShopData.current.product_noads);

        TestHost.Do("click NavBar/btn_next");
        Assert.True(Menu_Ana.current.control.IsShown);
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
