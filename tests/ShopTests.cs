/*
 * Shop and item tests. The product list comes from the IAPItems resource, purchases go through
 * UnityPurchasing, and s_ApproveForTest decides whether they are paid, while stock is read from
 * UserInfo. buy taps a product tile and then the detail's Get button. The item view's use,
 * confirm, cancel and shortage paths are covered, along with the effects of the rare and sleep
 * items on spawning and catching.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests : GameTest
{
    /// <summary>
    /// The store id of the i-th product in the IAPItems asset.
    /// </summary>
    static string id(int i) { return Resources.Load<IAPItems>("IAPItems").param[i].iap_id; }

    static int stock(string id) { return UserInfo.GetInstance().getItemStock(id); }

    // Taps the i-th product tile (all tiles share one name, so `tap` reaches only the first).
    static string buy(int i)
    {
        // Presses the i-th tile's purchase button directly, then Get on the detail it opens, and
        // returns the output of both.
        return captured(() => find<ShopController>()._listView.transform.GetChild(i).GetComponent<ShopContentController>()._btnPurchase.onClick.Invoke()) + run("tap _shopDetail/_btnGet");
    }

    static void balls(int count)
    {
        PlayerPrefs.SetInt("ball_stack_0", count);
        // A check date of now keeps start() from refilling level 0's stack.
        PlayerPrefs.SetString("last_check_date_0", DateTime.Now.Ticks.ToString());
    }

    [Fact]
    public void ShopListsEveryProductWithYenAndHasMenuAndClose()
    {
        start();
        string screen = run("tap _btnShop\nshow");
        foreach (IAPItems.Param p in Resources.Load<IAPItems>("IAPItems").param)
        {
            Assert.Contains("_itemName \"" + p.item_name + "\"", screen);
            Assert.Contains("_priceText \"" + p.price + "円\"", screen);
        }
        // One tile for each of the nine products.
        Assert.Equal(9, find<ShopController>()._listView.transform.childCount);
        Assert.DoesNotContain("_notConnectView", screen);
        // The shop's menu button closes the shop and opens the menu.
        screen = run("tap _shop/_btnMenu\nshow");
        Assert.Contains("_menu/_btnLibrary [tap]", screen);
        Assert.DoesNotContain("_shop", screen);
        screen = run("tap _btnShop\ntap _shop/_btnClose\nshow");
        Assert.DoesNotContain("_shop", screen);
        Assert.DoesNotContain("_notEnoughView", screen);
    }

    [Fact]
    public void OfflineShopShowsNotConnectedAndClosingWithNoBallsPrompts()
    {
        balls(0);
        start();
        // Set after start() and before the shop opens, so the shop itself sees no connection.
        Application.internetReachability = NetworkReachability.NotReachable;
        string screen = run("tap _btnShop\nshow");
        // The view covers the list kept from the start; the list is not rebuilt.
        Assert.Contains("_shop/_notConnectView/message", screen);
        Assert.DoesNotContain("Open shop", screen);
        screen = run("tap _shop/_btnClose\nshow");
        Assert.DoesNotContain("_shop", screen);
        // Closing the shop with no balls left brings up the not-enough prompt.
        Assert.Contains("_notEnoughView/_notEnoughOk [tap]", screen);
    }

    [Fact]
    public void DetailShowsProductAndUnpaidPurchaseAddsNothing()
    {
        start();
        run("tap _btnShop");
        // Without approval the purchase fails and nothing is added.
        string output = buy(1);
        Assert.Contains("Store stand-in: " + id(1) + " not paid", output);
        Assert.Contains("PurchaseFailed", output);
        string screen = run("show");
        Assert.Contains("_shopDetail/_itemImage sprite ItemImage/ball", screen);
        Assert.Contains("_shopDetail/_itemName \"ボール満タン ×10\"", screen);
        Assert.Contains("_shopDetail/_description \"ボールを今のレベルの上限まで回復します。（10個セット）\"", screen);
        Assert.Contains("_shopDetail/_price \"1,000 円\"", screen);
        Assert.Contains("_shopDetail/buyScreen", screen);
        // The buy screen is still up at 0.8 s and gone by 1.2 s.
        Assert.Contains("_shopDetail/buyScreen", run("wait 0.8\nshow"));
        Assert.DoesNotContain("buyScreen", run("wait 0.4\nshow"));
        Assert.Equal(0, stock("ball") + stock("rare") + stock("sleep"));
        Assert.DoesNotContain("_shopDetail", run("tap _shopDetail/_btnClose\nshow"));
    }

    [Fact]
    public void ApprovedPurchaseAddsOneTenOrFiftyByProductId()
    {
        start();
        run("tap _btnShop");
        // Reset in finally so later tests get unpaid purchases again.
        UnityPurchasing.s_ApproveForTest = true;
        try
        {
            Assert.Contains("CompletePurchase : " + id(0), buy(0));
            Assert.Equal(1, stock("ball"));
            for (int i = 1; i < 9; i++) buy(i);
        }
        finally { UnityPurchasing.s_ApproveForTest = false; }
        // Sold in sizes of one, ten and fifty, each item type gets all three from the nine
        // products: 1 + 10 + 50 = 61.
        Assert.Equal(61, stock("ball"));
        Assert.Equal(61, stock("rare"));
        Assert.Equal(61, stock("sleep"));
        Assert.Contains("rare/_haveCount \"所持数　：　61個\"", run("tap _shop/_btnClose\ntap _btnItem\nshow"));
    }

    [Fact]
    public void ItemsShowStockUseWithConfirmCancelAndShortageOpensShop()
    {
        balls(3);
        PlayerPrefs.SetInt("item_stock_ball", 1);
        PlayerPrefs.SetInt("item_stock_rare", 1);
        start();
        string screen = run("tap _btnItem\nshow");
        Assert.Contains("_ballCountText \"3 / 10\"", screen);
        Assert.Contains("ball/_haveCount \"所持数　：　1個\"", screen);
        Assert.Contains("sleep/_haveCount \"所持数　：　0個\"", screen);
        Assert.DoesNotContain("_itemUseCheck", screen);
        // The button that uses an item is named _btnClose inside its entry.
        Assert.Contains("_itemUseCheck/_itemText \"ボール回復を使用しますか？\"", run("tap ball/_btnClose\nshow"));
        screen = run("tap _btnYes\nshow");
        Assert.DoesNotContain("_itemUseCheck", screen);
        Assert.Contains("ball/_haveCount \"所持数　：　0個\"", screen);
        // The ball item fills the stock to the level's limit and uses up the one item.
        Assert.Contains("_ballCountText \"10 / 10\"", screen);
        Assert.Contains("レア度アップを使用しますか？", run("tap rare/_btnClose\nshow"));
        screen = run("tap _btnNo\nshow");
        Assert.DoesNotContain("_itemUseCheck", screen);
        Assert.Equal(1, stock("rare"));
        // With no sleep items, confirming opens the shortage dialog.
        screen = run("tap sleep/_btnClose\ntap _btnYes\nshow");
        Assert.Contains("_item/_shortageDialog/_btnShortageShop [tap]", screen);
        screen = run("tap _btnShortageShop\nshow");
        Assert.Contains("_shop/_listView/ShopItem(Clone)/_btnPurchase [tap]", screen);
        // The shortage shop button closes the item view and opens the shop.
        Assert.DoesNotContain("_item/", screen);
    }

    [Fact]
    public void RareItemDrawsRarerMonstersAndSleepMakesCatchCertain()
    {
        // One rare item for each of the 300 spawns in the rare run.
        PlayerPrefs.SetInt("item_stock_rare", 300);
        PlayerPrefs.SetInt("item_stock_sleep", 1);
        start();
        MainController main = MainController.GetInstance();
        MonsterController monster = find<MonsterController>();
        Func<bool, int> rarities = rare =>
        {
            // Both runs reuse seed 5, so only the rare item differs between them.
            UnityEngine.Random.InitState(5);
            int sum = 0;
            for (int i = 0; i < 300; i++)
            {
                if (rare) Assert.True(main.useItem(ItemEnum.itemType.rare));
                monster.spawnMonster();
                sum += monster._MonsterInfo._rare;
            }
            return sum;
        };
        // The rare run goes first and uses all 300 items; its rarity sum must beat the plain run's
        // sum by more than 20%.
        captured(() => Assert.True(rarities(true) > rarities(false) * 1.2));
        Assert.Equal(0, stock("rare"));
        // With no stock left, useItem returns false.
        Assert.False(main.useItem(ItemEnum.itemType.rare));

        run("tap _btnLevel0");
        // Sets the monster to rarity 10 by reflection; catchChance alone would make that catch
        // uncertain.
        typeof(MonsterController).GetProperty("_MonsterInfo").SetValue(monster, new MonsterInfo("オオゾラオウ", 10, "", "07", 7));
        Assert.True(main.useItem(ItemEnum.itemType.sleep));
        // No wind, so the upward flick flies straight and hits.
        find<ObstractCharacter>().setWindPow(0f);
        string screen = run("flick 540 460 540 1000\nwait 2\nshow");
        Assert.Contains("_detailGetView/_monsterName \"オオゾラオウ\"", screen);
        // The certain catch marks monster 7 as owned.
        Assert.Equal(1, PlayerPrefs.GetInt("Monster7"));
    }
}
