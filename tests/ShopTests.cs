using System.Linq;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
    // main menu tab 3: the store's price; BUY answers unpaid and leaves it unbought;
    // only a purchase the test makes the store pay marks it bought, saved for the next start
    [Fact]
    public void ProductBoughtOnlyWhenPaid()
    {
        TestHost.Start();
        string screen = TestHost.Click("SHOP");
        Assert.Contains("Menu_Shop/text_noAdsPrice: 0.99 USD", screen);
        string buy = screen.Split('\n').Single(x => x.Contains("btn_buyNoAds"));
        Assert.DoesNotContain("(off)", buy);

        // An unpaid BUY leaves the button line unchanged and the product ready.
        Assert.Contains(buy, TestHost.Do("click btn_buyNoAds"));
        Assert.Equal(ProductStatus.ready, ShopData.current.product_noads);

        UnityPurchasing.TestOnlyPays = true;
        // The finally block resets the flag, so no later test gets paid purchases.
        try { screen = TestHost.Do("click btn_buyNoAds"); }
        finally { UnityPurchasing.TestOnlyPays = false; }
        Assert.Equal(ProductStatus.owned, ShopData.current.product_noads);
        // "(off)" marks the button once the product is owned.
        Assert.Contains(buy + " (off)", screen);
        TestHost.Do("click NavBar/btn_next");
        Assert.True(Menu_Ana.current.control.IsShown);

        TestHost.Restart();
        Assert.Contains(buy + " (off)", TestHost.Click("SHOP"));
        Assert.Equal(ProductStatus.owned, ShopData.current.product_noads);
    }
}
