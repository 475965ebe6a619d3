/*
 * Runs the shop screen for one purchase, removing ads. Each time the menu is shown, the buy button
 * is enabled only while ShopData reports the product as ready, and the price label is refreshed
 * from the store. A click hands the purchase to Purchaser.current. Next clears ShopData's showMenu
 * flag, saving only when it was set, then opens Menu_Ana.
 */
using UnityEngine;
using Bitverse.Unity.Gui;
using UnityEngine.Purchasing;

public class Menu_Shop : BaseGUIMenu
{
	public static Menu_Shop current;
	
    public BitControl btn_buyNoAds;
    public BitControl text_noAdsPrice;
	
    protected override void OnAwake() 
    {
		// The instance is stored in current before closing, so other code can reach this menu
		// while it is hidden.
		current = this;
		Close();
    }

    protected override void OnStart() 
    {
        btn_buyNoAds.MouseClick += new MouseClickEventHandler(BuyNoAds_Click);
    }
	
    protected override void OnShow() 
    {
		NavBar.Show(this, NavButton.next, "back", "next");
		
        UpdateButtons();
        UpdatePrices();
    }
	
	
    public override void OnNextClick()
    {
        if(ShopData.current.showMenu)
        {
            // The save only happens on the first pass, so repeated Next clicks write nothing.
            ShopData.current.showMenu = false;
            ShopData.Save();
        }
		Menu.Show(Menu_Ana.current);
	}
	
	
    void BuyNoAds_Click(object sender, MouseEventArgs e) 
    {
        // The status is checked again here as well as in UpdateButtons, so a stale enabled button
        // cannot start a purchase.
        if(ShopData.current.product_noads == ProductStatus.ready)
            Purchaser.current.BuyNoAds();
    }
    public void UpdateButtons()
    {
        btn_buyNoAds.Enabled = ShopData.current.product_noads == ProductStatus.ready;
    }
    public void UpdatePrices()
    {
		// This placeholder stays when the store is not initialized or has no product with that id.
		string price = "- - - ";
		if(Purchaser.IsInitialized())
		{
			Product product = Purchaser.store.products.WithID(Purchaser.product_noads);
			if(product != null)
				price = product.metadata.localizedPrice + " " + product.metadata.isoCurrencyCode;
		}
		
        text_noAdsPrice.Text = price;
    }
}
