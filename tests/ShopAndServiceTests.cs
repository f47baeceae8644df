// Tips, the shop, real-money purchases, ads and the promo server, played through the start program.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts the game on a hand-built PlayerPrefs dictionary, drives it with text commands
/// such as click, drop, wait, pause and focus, and then checks the printed log, the open windows,
/// the shelf state and the controllers' counters. Every test ends by asserting that no exception
/// was logged.
/// </summary>
public class ShopAndServiceTests
{
    /// <summary>
    /// A saved level: the shelf's items in cells 0.., 999 each on level 1 and 5 each
    /// later, item15-17 hidden, the first two items the start pair, that level unlocked; then extra keys.
    /// </summary>
    static Dictionary<string, object> Save(int level, int coins, int[] shelf, params (string key, object value)[] extra)
    {
        // The last argument sets the count in every shelf cell, so Save(2, ...) writes 5 into each
        // cell and Save(1, ...) writes 999.
        var prefs = TestGame.SavedLevel(level, shelf, new[] { 15, 16, 17 }, level > 1 ? 5 : 999);
        // Coins and the unlocked count are set after SavedLevel, and the caller's extra keys are
        // applied last, so an extra key can still overwrite either of them.
        prefs["countCointName"] = coins;
        prefs["unlockedLevelsCount"] = level;
        foreach (var (key, value) in extra) prefs[key] = value;
        return prefs;
    }

    /// <summary>
    /// Backdates firstStartData by the given minutes and formats it with the invariant culture. For
    /// example, 2 * 24 * 60 means two days ago, which the ad tests use to get past the first-run
    /// delays.
    /// </summary>
    static (string, object) FirstRun(double minutesAgo) { return ("firstStartData", DateTime.Now.AddMinutes(-minutesAgo).ToString(CultureInfo.InvariantCulture)); }

    /// <summary>Starts the game and continues the saved level from the main menu.</summary>
    static GameSession Continue(int level, IDictionary<string, object> prefs, params string[] settings)
    {
        var session = TestGame.Start(prefs, settings);
        // The first click picks the level on the main menu and the second confirms continuing it.
        // The assertion stops the test early if the level never reports loading.
        var output = session.Run("click GameCanvas/MainMenu/Level" + level, "click GameCanvas/NewLevel/continue");
        Assert.Contains("level: Level" + level, output);
        return session;
    }

    /// <summary>
    /// A tab name plus "Content/Grid" is appended to this prefix to reach a tab's tiles, as in Shop
    /// + "Items" + "Content/Grid".
    /// </summary>
    const string Shop = "GameCanvas/Shop/Menu/";

    static List<GameObject> Tiles(string tab)
    {
        // Lists every child of the tab's grid in transform order, whether it is active or not.
        // Tile filters out the inactive ones before it indexes.
        return GameSession.Find(Shop + tab + "Content/Grid").transform.Cast<Transform>().Select(t => t.gameObject).ToList();
    }

    /// <summary>The path of the active tile that sells the item (or coins/tips pack) with this id.</summary>
    static string Tile(string tab, int id)
    {
        // The index counts active tiles only. For example, if the first two children are hidden
        // and the match is the fourth child, the path ends in Tile[1]. A missing id gives -1,
        // which becomes null.
        int index = Tiles(tab).Where(g => g.activeSelf).ToList().FindIndex(g => g.GetComponent<item>().getId() == id);
        return index < 0 ? null : Shop + tab + "Content/Grid/Tile[" + index + "]";
    }

    /// <summary>The coin price the tile shows, or "-" when the shop has no such tile.</summary>
    static string Price(string tab, int id)
    {
        var path = Tile(tab, id);
        // A null path becomes "-", so a tile that is not for sale still fits into the joined price
        // strings the theory compares.
        return path == null ? "-" : GameSession.Find(path).transform.Find("Coin/CostCoin").GetComponent<Text>().text;
    }

    /// <summary>
    /// The tests treat the presence of a cell's ray child as meaning that the cell is lit by a tip.
    /// </summary>
    static bool HasRay(int cell) { return GameSession.Find("GameCanvas/ScrollView/Content/Cell" + cell + "/ray") != null; }

    static int Tips() { return GameController.current.getHelpController().getCountHelp(); }

    // ---- tips, the shop, purchases, ads and promos as a player meets them

    [Fact]
    public void StickSpendsATipLightsThePairStepByStepAndTheTipComesBackAfter360Seconds()
    {
        // Level 1 with items 0 and 2 on the shelf, and the game starts with its full three tips.
        var session = Continue(1, Save(1, 0, new[] { 0, 2 }));
        Assert.Equal(3, Tips());

        // One Stick click spends a tip and lights both cells of the start pair.
        var output = session.Run("click GameCanvas/Help/HelpContent/Stick");
        Assert.Equal(2, Tips());
        Assert.True(HasRay(0) && HasRay(1));

        // Dropping the first lit item puts out only its own ray. The second cell stays lit until
        // it is dropped too.
        output += session.Run("drop 0");
        Assert.False(HasRay(0));
        Assert.True(HasRay(1));
        // The four-second wait lets the combination finish, after which the new item sits in cell
        // 2 as item 11 or item 9 with count 1.
        output += session.Run("drop 1", "wait 4");
        Assert.False(HasRay(1));
        Assert.Matches("shelf: .* 2:item(11|9)x1", GameSession.State());

        // The waits of 4 and 350 seconds add up to 354 s since the tip was used, which is still
        // short of 360. Ten more seconds reach 364, and the tip is back.
        output += session.Run("wait 350");
        Assert.Equal(2, Tips());
        output += session.Run("wait 10");
        Assert.Equal(3, Tips());

        // Three more clicks spend all three tips. A fourth click, with none left, opens the shop
        // on its coins tab and not on its items tab.
        output += session.Run("click GameCanvas/Help/HelpContent/Stick", "click GameCanvas/Help/HelpContent/Stick",
            "click GameCanvas/Help/HelpContent/Stick");
        Assert.Equal(0, Tips());
        output += session.Run("click GameCanvas/Help/HelpContent/Stick");
        Assert.Contains("Shop", GameSession.OpenWindows());
        Assert.NotNull(GameSession.Find(Shop + "CoinsContent"));
        Assert.Null(GameSession.Find(Shop + "ItemsContent"));
        Assert.DoesNotContain("exception:", output);
    }

    [Fact]
    public void ShopSellsTheMissingIngredientSwitchesTabsAndClosingItStartsTheUnlock()
    {
        // Cells 0 to 13 hold items 0 to 13 and the player has one coin. That leaves item 14 as the
        // only tile on the items tab, priced at 1.
        var session = Continue(1, Save(1, 1, Enumerable.Range(0, 14).ToArray()));
        var output = session.Run("click GameCanvas/Coins/ItemShop");
        Assert.Contains("Shop", GameSession.OpenWindows());
        Assert.Single(Tiles("Items"));
        Assert.Equal("1", Price("Items", 14));

        // Switching tabs removes the other tab's content. The coins tab has six packs, and its
        // Left arrow appears only after Right has been clicked.
        output += session.Run("click " + Shop + "Tabs/TabCoins");
        Assert.Null(GameSession.Find(Shop + "ItemsContent"));
        Assert.Equal(6, Tiles("Coins").Count);
        Assert.Null(GameSession.Find(Shop + "CoinsContent/Left"));
        output += session.Run("click " + Shop + "CoinsContent/Right");
        Assert.NotNull(GameSession.Find(Shop + "CoinsContent/Left"));
        output += session.Run("click " + Shop + "Tabs/TabItems");
        Assert.Null(GameSession.Find(Shop + "CoinsContent"));

        // Buying spends the single coin and removes the tile, and item 14 lands in cell 14 with
        // count 999.
        output += session.Run("click " + Tile("Items", 14));
        Assert.Equal(0, coinsController.Instance().getCoint());
        Assert.Null(Tile("Items", 14));
        Assert.Contains("14:item14x999", GameSession.State());

        // The shelf now holds all of items 0 to 14. Closing the shop plays allItemsMove, and 30 s
        // later the LastIngredient window is open.
        var closed = session.Run("click GameCanvas/Shop/Close");
        Assert.DoesNotContain("Shop", GameSession.OpenWindows());
        Assert.Contains("sound: allItemsMove", closed);
        output += closed + session.Run("wait 30");
        Assert.Contains("LastIngredient", GameSession.OpenWindows());
        Assert.DoesNotContain("exception:", output);
    }

    [Fact]
    public void CoinPackIsDeclinedUnpaidAndAddsItsCoinsWhenPaid()
    {
        // The game starts on the menu with five coins. Restore is clicked in settings before
        // entering the level, and the balance checked after the declined purchase shows that
        // Restore added nothing.
        var session = TestGame.Start(Save(1, 5, new[] { 0, 2 }));
        var output = session.Run("click GameCanvas/MainMenu/Settings", "click GameCanvas/Settings/Restore",
            "click GameCanvas/Settings/Close", "click GameCanvas/MainMenu/Level1", "click GameCanvas/NewLevel/continue",
            "click GameCanvas/Coins/CoinShop");
        // Coin pack 0 shows a real-money price under Real/CostReal, not a coin price.
        Assert.Equal("$1.99", GameSession.Find(Tile("Coins", 0)).transform.Find("Real/CostReal").GetComponent<Text>().text);

        // Before Paid is set, the store logs the purchase as declined and the balance stays at 5.
        var declined = session.Run("click " + Tile("Coins", 0));
        Assert.Contains("store: purchase 10coins $1.99 -> declined (unpaid)", declined);
        Assert.Equal(5, coinsController.Instance().getCoint());

        // With Paid set, the same click completes: 5 + 10 = 15. That total appears in the shop's
        // coin label and is saved to countCointName.
        UnityPurchasing.Paid = true;
        var paid = session.Run("click " + Tile("Coins", 0));
        Assert.Contains("store: purchase 10coins $1.99 -> paid", paid);
        Assert.Equal(15, coinsController.Instance().getCoint());
        Assert.Equal("15", GameSession.Find("GameCanvas/Shop/Coins").GetComponent<Text>().text);
        Assert.Equal(15, PlayerPrefs.GetInt("countCointName"));
        Assert.DoesNotContain("exception:", output + declined + paid);
    }

    [Fact]
    public void AdMobInterstitialFollowsACombinationOncePerDelayAndTheBannerFollowsTheShop()
    {
        // A first run two days ago skips the first-run delays, so only the 180 s gap between
        // interstitials applies.
        var session = Continue(1, Save(1, 0, new[] { 0, 2 }, FirstRun(2 * 24 * 60)));
        // 190 s of play passes the 180 s gap, so the next finished combination shows an
        // interstitial.
        var first = session.Run("wait 190", "drop 0", "drop 1", "wait 4");
        Assert.Contains("ad: admob interstitial shown", first);

        // A combination right after that still succeeds but shows no ad, because the gap starts
        // again once an ad has been shown.
        var second = session.Run("drop 0", "drop 1", "wait 4");
        Assert.Contains("sound: createIngredient", second);
        Assert.DoesNotContain("interstitial shown", second);
        // the closed ad is replaced by a new one, so AdMob fills the next interstitial too
        var third = session.Run("wait 190", "drop 0", "drop 1", "wait 4");
        Assert.Contains("ad: admob interstitial shown", third);

        // Opening and closing the shop brings up the banner.
        var shop = session.Run("click GameCanvas/Coins/ItemShop", "click GameCanvas/Shop/Close");
        Assert.Contains("ad: admob banner shown", shop);
        Assert.DoesNotContain("exception:", first + second + third + shop);
    }

    [Fact]
    public void PromoServerSetsTheMenuBannerItsLinkTheAdFrequencyTheTipTimeAndOurOwnAds()
    {
        // The promo plist has a 4x2 menu image, an 8x1 small banner and a 2x3 interstitial, each
        // with its own link, plus an interstitial frequency of 2.
        string plist = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><plist version=\"1.0\"><dict>"
            + "<key>image</key><string>" + Png(4, 2) + "</string><key>actionUrl</key><string>https://promo.example/game</string>"
            + "<key>imageSmall</key><string>" + Png(8, 1) + "</string><key>actionUrlSmall</key><string>https://promo.example/banner</string>"
            + "<key>imageInterstitial</key><string>" + Png(2, 3) + "</string>"
            + "<key>actionUrlInterstitial</key><string>https://promo.example/interstitial</string>"
            + "<key>ImageInterstitialFrequency</key><integer>2</integer></dict></plist>";
        // The promo path gets the plist and the difficulty path gets JSON whose Time of 120 later
        // shows up both as the interstitial delay and as the tip return time. Any other path gets
        // a 404.
        using var server = new LocalServer(path => path.Contains("smartBanner") ? plist
            : path.Contains("complexity") ? "{\"Version\":2,\"Time\":120}" : null);
        // Both ad networks are set to have no fill, so only the game's own ads can appear.
        var session = TestGame.Start(Save(1, 0, new[] { 0, 2 }, FirstRun(2 * 24 * 60)), "GAME_WWW_HOST=" + server.Host,
            "GAME_ADMOB_NO_FILL=1", "GAME_UNITYADS_NO_FILL=1");
        var output = GameSession.Happened();
        // The promo request carries the game id, the OS and a multiple type in its query.
        Assert.Contains("smartBanner/?game=com.example.cauldron&os=android&type=multiple&lang=", output);
        // A width of 4 shows the menu sprite was built from the image key, not from imageSmall
        // (width 8) or imageInterstitial (width 2).
        Assert.Equal(4, GameSession.Find("GameCanvas/MainMenu/Promo").GetComponent<Image>().sprite.texture.width);
        var promo = session.Run("click GameCanvas/MainMenu/Promo");
        Assert.Contains("url: https://promo.example/game", promo);
        Assert.Equal(120, GlobalController.current.delayBetweenInterstitialAd);

        // The tip spent here comes back after the server's 120 s instead of 360 s: at 110 s it is
        // still out, and at 122 s it has returned.
        output += promo + session.Run("click GameCanvas/MainMenu/Level1", "click GameCanvas/NewLevel/continue",
            "click GameCanvas/Help/HelpContent/Stick", "wait 110");
        Assert.Equal(2, Tips());
        output += session.Run("wait 12");
        Assert.Equal(3, Tips());

        // past the 120 s delay, with neither ad network filling: our banner and our interstitial
        output += session.Run("click GameCanvas/Coins/ItemShop", "click GameCanvas/Shop/Close", "wait 1");
        Assert.Contains("OurInterstitial", GameSession.OpenWindows());
        var banner = GameSession.Find("Canvas/Banner").GetComponent<bannerController>();
        Assert.False(banner.isShow());
        // Clicking the interstitial's image opens its link. Closing it shows the banner again, and
        // a click on the banner opens the small banner's link.
        var ad = session.Run("click OurInterstitial/image");
        Assert.Contains("url: https://promo.example/interstitial", ad);
        output += ad + session.Run("click OurInterstitial/close");
        Assert.DoesNotContain("OurInterstitial", GameSession.OpenWindows());
        Assert.True(banner.isShow());
        Assert.Contains("url: https://promo.example/banner", session.Execute("click Canvas/Banner"));
        Assert.DoesNotContain("exception:", output);
    }

    // ---- prices, candles, tip times, ad delays, premium and the no-internet notice

    [Theory]
    [InlineData(1, "0:- 1:1 4:- 15:- tips:4,7,15", 9, "3:item1x999", "-")]
    [InlineData(2, "0:2 1:5 4:1 15:- tips:20,35,75", 5, "3:item1x1", "1")]
    [InlineData(3, "0:2 1:5 4:1 15:- tips:20,35,75", 5, "3:item1x1", "1")]
    public void ShopPricesFollowTheLevelAndItsMode(int level, string prices, int coinsAfter, string shelfAfter, string priceAfter)
    {
        // With 10 coins on level 1, item 1 costs 1, so 9 coins remain; it lands in cell 3 with
        // count 999 and its tile disappears. On levels 2 and 3 it costs 5, leaving 5; it arrives
        // with count 1 and stays on sale at 1. On level 1, items already on the shelf (0 and 4)
        // are not sold, while later levels still offer them.
        var session = Continue(level, Save(level, 10, new[] { 0, 2, 4 }));
        var output = session.Run("click GameCanvas/Coins/ItemShop");
        // Ids are read in the fixed order 0, 1, 4, 15, then tips packs 3, 4, 5, so the joined
        // string can be compared whole.
        string shown = string.Join(" ", new[] { 0, 1, 4, 15 }.Select(id => id + ":" + Price("Items", id)));
        output += session.Run("click " + Shop + "Tabs/TabCoins");
        shown += " tips:" + string.Join(",", new[] { 3, 4, 5 }.Select(id => Price("Coins", id)));
        Assert.Equal(prices, shown);

        output += session.Run("click " + Shop + "Tabs/TabItems");
        output += session.Run("click " + Tile("Items", 1));
        Assert.Equal(coinsAfter, coinsController.Instance().getCoint());
        Assert.Contains(shelfAfter, GameSession.State());
        Assert.Equal(priceAfter, Price("Items", 1));
        Assert.DoesNotContain("exception:", output);
    }

    [Fact]
    public void BuyingMoreOfAnIngredientOnTheShelfLightsItsCandleForItsWholeCount()
    {
        // The counts 5, 5, 2 give cells 0 and 1 five each and cell 2, which holds item 4, a count
        // of 2, because SavedLevel reuses the last count for any later cells.
        var prefs = TestGame.SavedLevel(2, new[] { 0, 2, 4 }, new[] { 15, 16, 17 }, 5, 5, 2);
        prefs["countCointName"] = 10;
        prefs["unlockedLevelsCount"] = 2;
        var session = Continue(2, prefs);
        Assert.NotNull(GameSession.Find("GameCanvas/Candles/Candle4/FireYellow"));

        var output = session.Run("click GameCanvas/Coins/ItemShop");
        // Buying item 4 raises cell 2 from 2 to 3, and its candle changes from yellow fire to
        // blue.
        output += session.Run("click " + Tile("Items", 4));
        Assert.Contains("2:item4x3", GameSession.State());
        Assert.NotNull(GameSession.Find("GameCanvas/Candles/Candle4/FireBlue"));
        Assert.Null(GameSession.Find("GameCanvas/Candles/Candle4/FireYellow"));
        Assert.DoesNotContain("exception:", output);
    }

    [Fact]
    public void WithoutEnoughCoinsTipsAndItemsOpenNotEnoughCoinsWhoseOkOpensTheCoinsTab()
    {
        // With zero coins, the tips pack with id 3 cannot be bought. noMoney plays, NotEnoughCoins
        // opens and the tip count stays at 3.
        var session = Continue(1, Save(1, 0, new[] { 0, 2 }));
        var output = session.Run("click GameCanvas/Coins/CoinShop");
        output += session.Run("click " + Tile("Coins", 3));
        Assert.Contains("sound: noMoney", output);
        Assert.Contains("NotEnoughCoins", GameSession.OpenWindows());
        Assert.Equal(3, Tips());
        output += session.Run("click GameCanvas/NotEnoughCoins/content/close", "click " + Shop + "Tabs/TabItems");
        Assert.DoesNotContain("NotEnoughCoins", GameSession.OpenWindows());

        var item = session.Run("click " + Tile("Items", 1));
        Assert.Contains("sound: noMoney", item);
        Assert.Contains("NotEnoughCoins", GameSession.OpenWindows());
        Assert.DoesNotContain("item1x", GameSession.State());
        // Unlike close, Ok also switches the shop to its coins tab.
        output += item + session.Run("click GameCanvas/NotEnoughCoins/content/btnOk");
        Assert.DoesNotContain("NotEnoughCoins", GameSession.OpenWindows());
        Assert.NotNull(GameSession.Find(Shop + "CoinsContent"));
        Assert.Null(GameSession.Find(Shop + "ItemsContent"));
        Assert.DoesNotContain("exception:", output);
    }

    [Theory]
    [InlineData(2, 400, 2)]   // one tip came back while away
    [InlineData(2, 5000, 3)]  // many would have: no more than the maximum
    [InlineData(0, 5000, 3)]  // full already: stays full
    public void TipsAreSavedOnPauseAndComeBackForTheTimeAwayOnFocus(int used, int secondsAway, int tipsAfter)
    {
        // The used tips are spent before pause, and pause saves countHelp. The test then backdates
        // countHelp_Time to simulate the time spent away.
        var session = Continue(1, Save(1, 0, new[] { 0, 2 }));
        var output = session.Run(Enumerable.Repeat("click GameCanvas/Help/HelpContent/Stick", used).Append("pause").ToArray());
        Assert.Equal(3 - used, PlayerPrefs.GetInt("countHelp"));

        // With 2 tips used, 1 is left. 400 s away covers one 360 s period, giving 2. 5000 s covers
        // 13 periods, but the count is capped at 3, and a full count stays at 3.
        PlayerPrefs.SetString("countHelp_Time", DateTime.Now.AddSeconds(-secondsAway).ToString(CultureInfo.InvariantCulture));
        output += session.Run("focus");
        Assert.Equal(tipsAfter, Tips());
        // The help label must show the same number as the controller.
        Assert.Equal(tipsAfter.ToString(), GameSession.Find("GameCanvas/Help/HelpContent/HelpText").GetComponent<Text>().text);
        Assert.DoesNotContain("exception:", output);
    }

    [Theory]
    [InlineData(3, 400, false)]         // first run under 6 minutes ago: no interstitial yet
    [InlineData(60, 200, false)]        // under a day: twice the 180 s delay
    [InlineData(2 * 24 * 60, 200, true)] // later: the 180 s delay
    public void InterstitialWaitsForTheFirstRunDelays(int minutesSinceFirstRun, int secondsPlayed, bool shown)
    {
        // 3 minutes after the first run, even 400 s of play shows no ad. At 60 minutes, 200 s is
        // under twice 180, which is 360. Two days after the first run, 200 s passes 180.
        var session = Continue(1, Save(1, 0, new[] { 0, 2 }, FirstRun(minutesSinceFirstRun)));
        var output = session.Run("wait " + secondsPlayed, "drop 0", "drop 1", "wait 4");
        // The combination must finish in every case, so a missing ad cannot be put down to a
        // failed drop.
        Assert.Contains("sound: createIngredient", output);
        Assert.Equal(shown, output.Contains("ad: admob interstitial shown"));
    }

    [Fact]
    public void TimesSavedUnderOneLanguageAreReadUnderAnother()
    {
        // The current culture is shared process-wide, so finally restores it for the tests that
        // run afterwards.
        var saved = CultureInfo.CurrentCulture;
        try
        {
            // The times are written under Korean formatting and read back under US English. The
            // game still runs: a second new item with count 2 appears and the tip count stays at
            // 2.
            CultureInfo.CurrentCulture = new CultureInfo("ko-KR");
            var session = Continue(1, Save(1, 0, new[] { 0, 2 }));
            var output = session.Run("drop 0", "drop 1", "wait 4", "click GameCanvas/Help/HelpContent/Stick", "pause");
            Assert.True(PlayerPrefs.HasKey("firstStartData"));

            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            output += session.Run("focus", "drop 0", "drop 1", "wait 4");
            Assert.Equal(2, Tips());
            Assert.Matches("shelf: .* 2:item(11|9)x2", GameSession.State());
            Assert.DoesNotContain("exception:", output);
        }
        finally { CultureInfo.CurrentCulture = saved; }
    }

    [Fact]
    public void InterstitialFallsBackToUnityAdsWhenAdMobHasNone()
    {
        // Only the first network is set to no fill, so the interstitial falls to a Unity Ads
        // video.
        var session = Continue(1, Save(1, 0, new[] { 0, 2 }, FirstRun(2 * 24 * 60)), "GAME_ADMOB_NO_FILL=1");
        var output = session.Run("wait 190", "drop 0", "drop 1", "wait 4");
        Assert.Contains("ad: unity ads video shown", output);
        Assert.DoesNotContain("admob interstitial shown", output);
    }

    [Fact]
    public void PaidPremiumUnlocksAllLevelsHidesItsButtonAndStopsAds()
    {
        var session = TestGame.Start(Save(1, 0, new[] { 0, 2 }, FirstRun(2 * 24 * 60)));
        // Paid is set before Buy so that the premium purchase succeeds.
        UnityPurchasing.Paid = true;
        var output = session.Run("click GameCanvas/MainMenu/Premium");
        Assert.Contains("Premium", GameSession.OpenWindows());
        var bought = session.Run("click GameCanvas/Premium/Buy", "wait 1");
        Assert.Contains("store: purchase premium $0.99 -> paid", bought);
        // Premium raises the unlocked count to 3, both in memory and in PlayerPrefs, sets NoAd and
        // removes the Premium button from the menu.
        Assert.Equal(3, MenuScene._unlockedLevelsCount);
        Assert.Equal(3, PlayerPrefs.GetInt("unlockedLevelsCount"));
        Assert.True(PlayerPrefs.HasKey("NoAd"));
        Assert.Contains("MainMenu", GameSession.OpenWindows());
        Assert.DoesNotContain("Premium", GameSession.OpenWindows());
        Assert.Null(GameSession.Find("GameCanvas/MainMenu/Premium"));

        output += bought + session.Run("click GameCanvas/MainMenu/Level3");
        Assert.Contains("level: Level3", GameSession.State());
        Assert.DoesNotContain("MainMenu", GameSession.OpenWindows());
        // 400 s of play followed by a shop open and close shows no ad at all, and the shop has no
        // premium tab.
        var shop = session.Run("wait 400", "click GameCanvas/Coins/ItemShop");
        Assert.Null(GameSession.Find(Shop + "Tabs/TabPremium"));
        shop += session.Run("click GameCanvas/Shop/Close");
        Assert.DoesNotContain(" shown", shop);
        Assert.DoesNotContain("exception:", output + shop);
    }

    [Fact]
    public void WithoutInternetPremiumAndCoinPacksShowTheNotice()
    {
        // Starting offline makes the Premium button open the notice instead of the premium window.
        var session = TestGame.Start(Save(1, 0, new[] { 0, 2 }), "GAME_OFFLINE=1");
        var output = session.Run("click GameCanvas/MainMenu/Premium");
        Assert.Contains("InternetNotFound", GameSession.OpenWindows());
        Assert.DoesNotContain("Premium", GameSession.OpenWindows());
        Assert.Contains("internet", GameSession.Find("GameCanvas/InternetNotFound/mainText").GetComponent<Text>().text);
        output += session.Run("click GameCanvas/InternetNotFound/ok");
        Assert.DoesNotContain("InternetNotFound", GameSession.OpenWindows());

        // the connection drops while the premium window is open
        Environment.SetEnvironmentVariable("GAME_OFFLINE", "0");
        // GAME_OFFLINE is switched between these two clicks, so the window opens while online and
        // Buy runs while offline.
        output += session.Run("click GameCanvas/MainMenu/Premium");
        Environment.SetEnvironmentVariable("GAME_OFFLINE", "1");
        output += session.Run("click GameCanvas/Premium/Buy");
        Assert.Contains("InternetNotFound", GameSession.OpenWindows());
        Assert.DoesNotContain("Premium", GameSession.OpenWindows());
        output += session.Run("click GameCanvas/InternetNotFound/close", "click GameCanvas/MainMenu/Level1",
            "click GameCanvas/NewLevel/continue", "click GameCanvas/Coins/CoinShop");
        // Coin packs show the same notice, and the store logs no purchase attempt at all.
        output += session.Run("click " + Tile("Coins", 0));
        Assert.Contains("InternetNotFound", GameSession.OpenWindows());
        Assert.DoesNotContain("store:", output);
        Assert.DoesNotContain("exception:", output);
    }

    // ---- a promo and difficulty server on this machine, and PNG images made here

    sealed class LocalServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly string Host;

        /// <summary>Answers each GET with answer(path and query), or 404 for null, until disposed.</summary>
        public LocalServer(Func<string, string> answer)
        {
            // Binding to port 0 lets the OS pick a free loopback port. The probe is then stopped
            // so that HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Host = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // HttpListener prefixes must end with a slash.
            listener.Prefixes.Add(Host + "/");
            listener.Start();
            Task.Run(async () =>
            {
                // Serves at most 50 requests. GetContextAsync throws once Dispose closes the
                // listener, which ends the task.
                for (int served = 0; served < 50 && listener.IsListening; served++)
                {
                    HttpListenerContext context;
                    try { context = await listener.GetContextAsync(); } catch (Exception) { return; }
                    var text = answer(context.Request.Url.PathAndQuery);
                    // A null answer becomes a 404 with an empty body.
                    context.Response.StatusCode = text == null ? 404 : 200;
                    var body = Encoding.UTF8.GetBytes(text ?? "");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
        }

        public void Dispose() { listener.Close(); }
    }

    /// <summary>A blank RGBA PNG of this size, base64.</summary>
    static string Png(int width, int height)
    {
        var png = new MemoryStream();
        // The pixel buffer is width * height * 4 bytes, one byte for each RGBA channel. Only the
        // image's size is checked.
        new StbImageWriteSharp.ImageWriter().WritePng(new byte[width * height * 4], width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, png);
        return Convert.ToBase64String(png.ToArray());
    }
}
