/*
 * Drives the game through scripted sessions and checks the open windows, saved PlayerPrefs, scene
 * objects and the text log that each session returns. TestGame.Start seeds PlayerPrefs from JSON
 * or a dictionary. Run takes several commands and Execute takes one, and both return the log text.
 * Tests look in that text for recorded lines such as 'analytics:', 'music:' or 'url:', and check
 * that no 'exception:' appears. Appending the text with += lets one final check cover every step.
 * Level fetches the current LevelController on each use, so it follows whichever level the last
 * command started.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class MenuAndLevelTests
{
    /// <summary>The last part of a level: one item hidden, all the others on the shelf.</summary>
    static Dictionary<string, object> LastPart(int level)
    {
        // Items 0 to 16 go on the shelf (Enumerable.Range(0, 17)) and item 17 is hidden; the last
        // argument sets the count of each shelf item, 999 for level 1 and 1 for any later level.
        return TestGame.SavedLevel(level, Enumerable.Range(0, 17).ToArray(), new[] { 17 }, level > 1 ? 1 : 999);
    }

    static LevelController Level { get { return LevelController.GetLevelController(); } }

    // ---- the menu and each level played through

    [Fact]
    public void MainMenuOpensLevelsSettingsPremiumPromoAndMoreGames()
    {
        // The level1_DisableItemsCount key stands for a level 1 save, so clicking Level1 below
        // opens the NewLevel window over the menu instead of starting the level; two unlocked
        // levels let Level2 start.
        var session = TestGame.Start("{\"unlockedLevelsCount\": 2, \"level1_DisableItemsCount\": 3}");
        session.Run("click GameCanvas/MainMenu/Settings", "click GameCanvas/Settings/SoundOff");
        Assert.Equal(0, PlayerPrefs.GetInt("soundMode"));
        session.Run("click GameCanvas/Settings/SoundOn", "click GameCanvas/Settings/Close");
        Assert.Equal(1, PlayerPrefs.GetInt("soundMode"));
        session.Run("click GameCanvas/MainMenu/Premium");
        Assert.Contains("Premium", GameSession.OpenWindows());
        session.Run("click GameCanvas/Premium/Close");
        // Both buttons run in one call, so the checked log holds the store link and both analytics
        // lines together; the url line is the one the stub Application.OpenURL records.
        var happened = session.Run("click GameCanvas/MainMenu/Promo", "click GameCanvas/MainMenu/MoreGames");
        Assert.Contains("url: https://play.google.com/store/apps/details?id=", happened);
        Assert.Contains("analytics: ClickKickStarter", happened);
        Assert.Contains("analytics: MoreGame", happened);

        session.Execute("click GameCanvas/MainMenu/Level1");
        Assert.Equal(new[] { "MainMenu", "NewLevel" }, GameSession.OpenWindows());
        happened += session.Run("click GameCanvas/NewLevel/close", "click GameCanvas/MainMenu/Level2");
        Assert.Empty(GameSession.OpenWindows());
        Assert.Equal(MenuScene.LevelNumber.Level2, MenuScene._levelNumber);
        Assert.Equal(2, Level._cells.Count(c => c.GetComponent<Cell>()._isEmpty));
        Assert.DoesNotContain("exception:", happened);
    }

    [Fact]
    public void NewLevelStartsFromABalancedPairWithThreeHiddenItemsLitCandlesAndTheCoins()
    {
        var session = TestGame.Start("{\"countCointName\": 7}");
        var happened = session.Execute("click GameCanvas/MainMenu/Level1");

        int first = Level.get_firstId(), second = Level.get_secondId();
        var hidden = Level._disabledIemsList;
        // The generated pair sits in the first two cells, and the three hidden items must differ
        // from each other and from the pair, with CalaBalanceItem accepting that split.
        Assert.Equal(new[] { first, second }, Level._cells.Take(2).Select(c => c.GetComponent<Cell>()._itemId));
        Assert.Equal(3, hidden.Distinct().Count());
        Assert.DoesNotContain(first, hidden);
        Assert.DoesNotContain(second, hidden);
        Assert.True(CSVParser.CalaBalanceItem(first, second, hidden));
        // Both start items show a lit blue flame, and for all 18 items (0 to 17) a Candle object
        // exists exactly when the item is not hidden.
        Assert.NotNull(GameSession.Find($"GameCanvas/Candles/Candle{first}/FireBlue"));
        Assert.NotNull(GameSession.Find($"GameCanvas/Candles/Candle{second}/FireBlue"));
        Assert.All(Enumerable.Range(0, 18), i => Assert.Equal(!hidden.Contains(i), GameSession.Find($"GameCanvas/Candles/Candle{i}/Candle") != null));
        Assert.Equal("7", GameController.current.CoinText.text);
        Assert.DoesNotContain("exception:", happened);
    }

    [Fact]
    public void LeavingALevelSavesAndReportsItAndHomeAndGameOverGoBackToTheMainMenu()
    {
        // Only level 3 gets a save here; three unlocked levels let the Level3 button below open
        // it, while Level1 starts fresh.
        var lastPart = LastPart(3);
        lastPart["unlockedLevelsCount"] = 3;
        var session = TestGame.Start(lastPart);
        session.Run("click GameCanvas/MainMenu/Level1", "click GameCanvas/SystemMenu/MenuBtn");
        Assert.Contains("Sure", GameSession.OpenWindows());
        // Confirming on the Sure window leaves the level: it logs leavLvl for part 1 and writes
        // level 1 under its own keys, among them the hidden count 3, the first item id and a
        // cell_0 JSON holding that id.
        var happened = session.Execute("click GameCanvas/Sure/yes");
        Assert.Contains("analytics: leavLvl nameLvl=Level1 part:1", happened);
        Assert.Equal(new[] { "MainMenu" }, GameSession.OpenWindows());
        Assert.Equal(3, PlayerPrefs.GetInt("level1_DisableItemsCount"));
        Assert.Equal(Level.get_firstId(), PlayerPrefs.GetInt("level1_first_id"));
        Assert.Contains("\"_itemId\":" + Level.get_firstId() + ",", PlayerPrefs.GetString("level1_cell_0"));

        // Level 1 now has a save, so its button brings up NewLevel and continue resumes it;
        // HomeBtn then also leaves only the main menu open.
        happened += session.Run("click GameCanvas/MainMenu/Level1", "click GameCanvas/NewLevel/continue", "click GameCanvas/SystemMenu/HomeBtn", "wait 0.1");
        Assert.Equal(new[] { "MainMenu" }, GameSession.OpenWindows());

        // level 3, last part: the shop closes on a full shelf, the last item is unlocked and the cake ends the game
        happened += session.Run("click GameCanvas/MainMenu/Level3", "click GameCanvas/NewLevel/continue",
            "click GameCanvas/Coins/ItemShop", "click GameCanvas/Shop/Close", "wait 25");
        Assert.NotNull(GameSession.Find("GameCanvas/Cake"));
        happened += session.Run("click GameCanvas/Cake/CakeButtons/Menu", "wait 0.1");
        Assert.Equal(new[] { "MainMenu" }, GameSession.OpenWindows());
        Assert.DoesNotContain("exception:", happened);
    }

    [Fact]
    public void EachScreenPlaysItsMusicAndNothingPlaysWithSoundOff()
    {
        var saved = TestGame.SavedLevel(1, new[] { 0, 1 }, new[] { 15, 16, 17 }, 999);
        saved["unlockedLevelsCount"] = 2;
        var session = TestGame.Start(saved);
        Assert.Contains("music: bgMenu", GameSession.Happened());
        Assert.Contains("music: bgMain", session.Execute("click GameCanvas/MainMenu/Level2"));
        session.Run("click GameCanvas/SystemMenu/MenuBtn", "click GameCanvas/Sure/yes");
        Assert.Contains("music: bgMain", session.Run("click GameCanvas/MainMenu/Level1", "click GameCanvas/NewLevel/continue"));
        Assert.Contains("music: bgBasement", session.Execute("click GameCanvas/Coins/ItemShop"));
        Assert.Contains("music: bgMain", session.Execute("click GameCanvas/Shop/Close"));

        session.Run("click GameCanvas/SystemMenu/MenuBtn", "click GameCanvas/Sure/yes", "click GameCanvas/MainMenu/Settings", "click GameCanvas/Settings/SoundOff");
        var happened = session.Run("click GameCanvas/MainMenu/Level1", "click GameCanvas/NewLevel/continue", "click GameCanvas/Coins/ItemShop", "click GameCanvas/Shop/Close");
        Assert.DoesNotContain("music:", happened);
        Assert.DoesNotContain("sound:", happened);
        Assert.DoesNotContain("exception:", happened);
    }

    [Theory]
    [InlineData("ru-RU", "rus")]
    [InlineData("de-DE", "ger")]
    [InlineData("fr-FR", "eng")]
    public void ShopAndNotEnoughCoinsTextsFollowTheSystemLanguage(string culture, string language)
    {
        // CurrentUICulture is restored in finally so the culture set for one case cannot leak into
        // later tests on the same thread; the stub's systemLanguage is read from its two-letter
        // code.
        var saved = CultureInfo.CurrentUICulture;
        try
        {
            CultureInfo.CurrentUICulture = new CultureInfo(culture);
            var session = TestGame.Start();
            // Clicking the first item tile opens the NotEnoughCoins window whose texts the last
            // two checks read.
            var happened = session.Run("click GameCanvas/MainMenu/Level1", "click GameCanvas/Coins/ItemShop", "click GameCanvas/Shop/Menu/ItemsContent/Grid/Tile[0]");

            Assert.Equal(Shipped("basementTab", language), TextAt("GameCanvas/Shop/Menu/Tabs/TabItems/Text"));
            Assert.Equal(Shipped("bank", language), TextAt("GameCanvas/Shop/Menu/Tabs/TabCoins/Text"));
            Assert.Equal(Shipped("premium", language), TextAt("GameCanvas/Shop/Menu/Tabs/TabPremium/Text"));
            Assert.Equal(Shipped("notEnouth", language), TextAt("GameCanvas/NotEnoughCoins/content/mainText"));
            Assert.Equal(Shipped("buyBtn", language), TextAt("GameCanvas/NotEnoughCoins/content/btnOk/text"));
            Assert.DoesNotContain("exception:", happened);
        }
        finally { CultureInfo.CurrentUICulture = saved; }
    }

    static string TextAt(string path) { return GameSession.Find(path).GetComponent<UnityEngine.UI.Text>().text; }

    /// <summary>The text of a key in one language, read from the shipped localization.json.</summary>
    static string Shipped(string key, string language)
    {
        // Reads and parses the file on every call; each entry holds a key and one object per
        // language code ('rus', 'ger', 'eng') with its _text, and Single throws when the key is
        // absent or appears twice, failing the test.
        using var json = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "localization.json")));
        var entry = json.RootElement.GetProperty("_language").EnumerateArray().Single(e => e.GetProperty("key").GetString() == key);
        return entry.GetProperty(language).GetProperty("_text").GetString();
    }

    [Fact]
    public void OnePlayThroughReportsStartTipsBuyShareAndRate()
    {
        var session = TestGame.Start(LastPart(1));
        // Set before the coin tile in the shop is clicked; the 'buy key=' analytics line checked
        // below is expected after it.
        UnityPurchasing.Paid = true;
        // Closing the shop with the shelf full unlocks level 1's last item, and the 25 s wait lets
        // the level end so that the Skull's Completed panel is up for Share, Rate and Level2.
        var happened = session.Run("click GameCanvas/MainMenu/Level1", "click GameCanvas/NewLevel/continue", "click GameCanvas/Help/HelpContent/Stick",
            "click GameCanvas/Coins/CoinShop", "click GameCanvas/Shop/Menu/CoinsContent/Grid/Tile[0]", "click GameCanvas/Shop/Close",
            "wait 25",
            "click GameCanvas/Skull/Completed/Share", "click GameCanvas/Skull/Completed/Rate", "click GameCanvas/Skull/Completed/Level2");
        Assert.Contains("analytics: Tips", happened);
        Assert.Contains("analytics: buy key=", happened);
        Assert.Contains("analytics: share", happened);
        Assert.Contains("analytics: rate", happened);
        // the next level from the completed panel starts new, though level 1 was continued from a save
        Assert.Equal(2, Level._cells.Count(c => c.GetComponent<Cell>()._isEmpty));
        // The analytics lines spell the part differently, 'part1' here, 'part:1' for leavLvl and
        // 'part 1' for win, and each check matches its own spelling exactly.
        Assert.Contains("analytics: startPlay nameLvl=Level2 part1", happened);
        Assert.DoesNotContain("exception:", happened);
    }

    // ---- level locks, the balanced start and texts

    [Fact]
    public void ALockedLevelIsRefusedEvenWithASave()
    {
        // No unlockedLevelsCount is set, so only level 1 is open, and a level 2 save alone must
        // not open Level2.
        var session = TestGame.Start("{\"level2_DisableItemsCount\": 3}");
        var menu = GameSession.Find("GameCanvas/MainMenu");
        var happened = session.Run("click GameCanvas/MainMenu/Level2", "click GameCanvas/MainMenu/Level3", "wait 0.5");

        Assert.Same(menu, GameSession.Find("GameCanvas/MainMenu"));
        Assert.Equal(new[] { "MainMenu" }, GameSession.OpenWindows());
        Assert.Equal(MenuScene.LevelNumber.Level1, MenuScene._levelNumber);
        Assert.DoesNotContain("startPlay", happened);
    }

    [Fact]
    public void TheTableLetsTheGeneratorFindABalancedStartWithThreeHiddenItems()
    {
        TestGame.Start();
        // Generator is private, so it is fetched by reflection as the parameterless instance
        // overload and called on the current LevelController; its bool result tells whether a
        // balanced start was found.
        var generator = typeof(LevelController).GetMethod("Generator", BindingFlags.Instance | BindingFlags.NonPublic, Type.EmptyTypes);
        for (int seed = 0; seed < 200; seed++)
        {
            // Seeding makes each of the 200 runs repeatable; each seed gets up to 100 attempts,
            // and the failure message names any seed that found none.
            UnityEngine.Random.InitState(seed);
            bool found = false;
            for (int i = 0; i < 100 && !found; i++) found = (bool)generator.Invoke(Level, null);

            Assert.True(found, "no balanced start for seed " + seed);
            int first = Level.get_firstId(), second = Level.get_secondId();
            var hidden = Level._disabledIemsList;
            Assert.NotEqual(first, second);
            Assert.Equal(3, hidden.Distinct().Count());
            Assert.All(hidden, h => Assert.InRange(h, 0, 17));
            Assert.DoesNotContain(first, hidden);
            Assert.DoesNotContain(second, hidden);
            Assert.True(CSVParser.CalaBalanceItem(first, second, hidden));
        }
    }

    [Theory]
    [InlineData(SystemLanguage.Russian, "rus")]
    [InlineData(SystemLanguage.German, "ger")]
    [InlineData(SystemLanguage.English, "eng")]
    [InlineData(SystemLanguage.French, "eng")]
    public void LocalizationGivesEachKeyTheCodeAsksForInTheLanguageOrElseEnglish(SystemLanguage system, string language)
    {
        TestGame.Start();
        new GameObject("localizationController"); // a scene object of that name holds no controller
        var keys = new[] { "basementTab", "bank", "premium", "messagePremium", "btnBuy", "notEnouth", "buyBtn",
            NativeShare.shareKeys.shareGetLvl2, NativeShare.shareKeys.shareLvl3 };
        foreach (var key in keys)
        {
            // An empty or missing text fails with the key as its message before the text is
            // compared with the shipped one.
            var text = localizationController.instance().GetText(system, key)._text;
            Assert.False(string.IsNullOrEmpty(text), key);
            Assert.Equal(Shipped(key, language), text);
        }
    }
}
