// Playing a level: cooking, unlocking a hidden ingredient, finishing a level, saving and
// continuing, idle help. Levels start from saves crafted in PlayerPrefs, so the shelf is known;
// the combinations come from src/Resources/tableItems2.csv (row = first item dropped).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests
{
    /// <summary>
    /// Merges the given saves in order over a base of 10 coins and 3 unlocked levels, so a later
    /// key replaces an earlier one; Prefs() alone gives
    /// {"countCointName":10,"unlockedLevelsCount":3} as JSON.
    /// </summary>
    static string Prefs(params Dictionary<string, object>[] parts)
    {
        var all = new Dictionary<string, object> { ["countCointName"] = 10, ["unlockedLevelsCount"] = 3 };
        foreach (var pair in parts.SelectMany(p => p)) all[pair.Key] = pair.Value;
        return JsonSerializer.Serialize(all);
    }

    /// <summary>
    /// Needs a save for that level, since it clicks NewLevel's continue; the 1 s wait runs before
    /// the log is returned.
    /// </summary>
    static string Continue(GameSession session, int level)
    {
        return session.Run("click GameCanvas/MainMenu/Level" + level, "click GameCanvas/NewLevel/continue", "wait 1");
    }

    static string Line(string name)
    {
        // Takes the first line of the state dump that begins with the name and a colon, such as
        // 'shelf: 0:item0x99 1:item2x99'; First throws when there is none.
        return GameSession.State().Split('\n').First(l => l.StartsWith(name + ":"));
    }

    static string Count(int cell)
    {
        var text = GameSession.Find("GameCanvas/ScrollView/Content/Cell" + cell + "/Count/Text");
        // Null when nothing is found at that path, as for level 1, whose counts are not shown, and
        // for a cell that has left the shelf.
        return text == null ? null : text.GetComponent<Text>().text;
    }

    // item0 + item3 = item1 (new), item0 + item2 = item11 (on the shelf), item0 + item16 = candy3 (21),
    // item0 + item11 = nothing, item0 + item4 = item7 (hidden).
    static readonly int[] CookShelf = { 0, 2, 3, 4, 11, 16, 5, 6, 8 };
    /// <summary>
    /// By cell: 0 item0, 1 item2, 2 item3, 3 item4, 4 item11, 5 item16, 6 item5, 7 item6, 8 item8,
    /// so 'drop 0' then 'drop 2' cooks item0 + item3.
    /// </summary>
    static readonly int[] CookHidden = { 7, 15, 17 };

    [Fact]
    public void CookingANewIngredientPutsItOnTheShelfScrolledDownWithTheUpArrow()
    {
        var session = TestGame.Start(Prefs(TestGame.SavedLevel(1, CookShelf, CookHidden)));
        Continue(session, 1);
        Assert.NotNull(GameSession.Find("GameCanvas/ScrollView/ArrowBottom"));
        Assert.Null(GameSession.Find("GameCanvas/ScrollView/ArrowTop"));

        // item1 is new, so it takes the next free cell, 9, with count 1, and the cauldron is empty
        // again; Substring(10) drops the ten characters of 'cauldron: '.
        var played = session.Run("drop 0", "drop 2", "wait 4");

        Assert.Contains(" 9:item1x1", Line("shelf"));
        Assert.Contains("sound: createIngredient", played);
        Assert.DoesNotContain("exception:", played);
        Assert.Equal("empty", Line("cauldron").Substring(10));
        // With a tenth cell the arrows swap: ArrowTop shows and ArrowBottom hides, and ScrollUp
        // swaps them back.
        Assert.NotNull(GameSession.Find("GameCanvas/ScrollView/ArrowTop"));
        Assert.Null(GameSession.Find("GameCanvas/ScrollView/ArrowBottom"));

        session.Execute("click GameCanvas/ScrollView/ScrollUp");
        Assert.Null(GameSession.Find("GameCanvas/ScrollView/ArrowTop"));
        Assert.NotNull(GameSession.Find("GameCanvas/ScrollView/ArrowBottom"));
    }

    [Theory]
    [InlineData(1, "4:item11x100", "sound: createIngredient")] // result already on the shelf: count raised
    [InlineData(5, "cauldron: item21", "sound: getCandy")]      // candy falls back into the cauldron
    [InlineData(4, "cauldron: empty", "sound: boom")]           // no result
    [InlineData(3, "cauldron: empty", "sound: boom")]           // hidden result
    public void CookingOutcomesFollowTheTable(int secondCell, string shown, string sound)
    {
        var session = TestGame.Start(Prefs(TestGame.SavedLevel(1, CookShelf, CookHidden)));
        Continue(session, 1);

        // Cell 1 is item2 (item11 in cell 4 goes from 99 to 100), cell 5 is item16 (candy item21),
        // cell 4 is item11 (no result) and cell 3 is item4 (item7, which is hidden).
        var played = session.Run("drop 0", "drop " + secondCell, "wait 4");

        Assert.Contains(shown, GameSession.State());
        Assert.Contains(sound, played);
        // No outcome may add a tenth cell or put the hidden item7 on the shelf, and the BlockPanel
        // must be gone once the 4 s wait is over.
        Assert.DoesNotContain(" 9:", Line("shelf"));
        Assert.DoesNotContain("item7", Line("shelf"));
        Assert.DoesNotContain("exception:", played);
        Assert.Null(GameSession.Find("GameCanvas/BlockPanel"));
    }

    // Items 0-14 but 1 on the shelf, 15-17 hidden: item0 + item3 = item1 completes the shelf.
    static string OneStepFromUnlock(params (string, object)[] extra)
    {
        // Range(2, 13) gives items 2 to 14, so the shelf holds 0 and 2 to 14, with item0, item2
        // and item3 in cells 0, 1 and 2; extra pairs are written into the level save before Prefs
        // merges it.
        var level = TestGame.SavedLevel(1, new[] { 0 }.Concat(Enumerable.Range(2, 13)).ToArray(), new[] { 15, 16, 17 });
        foreach (var (key, value) in extra) level[key] = value;
        return Prefs(level);
    }

    [Fact]
    public void CompletingTheShelfUnlocksAHiddenIngredientAndStartsTheNextPart()
    {
        var session = TestGame.Start(OneStepFromUnlock());
        Continue(session, 1);

        // Cells 0 and 2 cook item1, completing items 0 to 14, and the 20 s wait takes in the
        // unlock sequence.
        var played = session.Run("drop 0", "drop 2", "wait 20");

        Assert.Contains("sound: allItemsMove", played);
        Assert.Contains("sound: baraboom", played);
        Assert.Contains("analytics: win nameLvl=Level1 part 1", played);
        Assert.DoesNotContain("exception:", played);
        Assert.Contains("LastIngredient", GameSession.OpenWindows());
        var hidden = LevelController.GetLevelController()._disabledIemsList.ToList();
        Assert.Equal(2, hidden.Count);
        int unlocked = new[] { 15, 16, 17 }.Except(hidden).Single();
        Assert.Equal("item" + unlocked, GameSession.Find("GameCanvas/LastIngredient/Icon").GetComponent<Image>().sprite.name);
        // The unlock pays 3 coins, raising 10 to 13, and sets Level1_3 to 1; the next test starts
        // with that key at 1, and there the total stays 10.
        Assert.Equal(13, coinsController.Instance().getCoint());
        Assert.Equal(1, PlayerPrefs.GetInt("Level1_3"));

        played = session.Run("click GameCanvas/LastIngredient/Next", "wait 1");

        Assert.DoesNotContain("LastIngredient", GameSession.OpenWindows());
        Assert.Contains("analytics: startPlay nameLvl=Level1 part2", played);
        Assert.DoesNotContain("exception:", played);
        // The next part starts again from the start pair (Saver.LoadGameState(true) keeps cells 0 and 1).
        Assert.Equal(hidden, LevelController.GetLevelController()._disabledIemsList);
        Assert.StartsWith("shelf: 0:item0x99 1:item2x99", Line("shelf"));
        // After the unlock two items remain hidden, and both the hidden count and the coin total
        // are saved.
        Assert.Equal(2, PlayerPrefs.GetInt("level1_DisableItemsCount"));
        Assert.Equal(13, PlayerPrefs.GetInt("countCointName"));
    }

    [Fact]
    public void UnlockPaysNoCoinsForAPartAlreadyPaid()
    {
        var session = TestGame.Start(OneStepFromUnlock(("Level1_3", 1)));
        Continue(session, 1);

        session.Run("drop 0", "drop 2", "wait 20");

        Assert.Contains("LastIngredient", GameSession.OpenWindows());
        Assert.Equal(10, coinsController.Instance().getCoint());
    }

    // Items 0-16 but 1 on the shelf, 17 hidden: item0 + item3 = item1 ends the level.
    static string OneStepFromTheEnd(int level)
    {
        // Range(2, 15) gives 2 to 16, leaving only 17 hidden; unlockedLevelsCount is set to the
        // level itself, overriding the 3 from Prefs, so finishing level 1 must raise it to 2.
        var save = TestGame.SavedLevel(level, new[] { 0 }.Concat(Enumerable.Range(2, 15)).ToArray(), new[] { 17 });
        save["unlockedLevelsCount"] = level;
        return Prefs(save);
    }

    [Fact]
    public void FinishingLevel1ShowsTheSkullAndUnlocksLevel2()
    {
        var session = TestGame.Start(OneStepFromTheEnd(1));
        Continue(session, 1);

        var played = session.Run("drop 0", "drop 2", "wait 30");

        Assert.Contains("sound: getScull", played);
        Assert.DoesNotContain("exception:", played);
        Assert.Contains("Completed", GameSession.OpenWindows());
        // Finishing sets the level's hidden count to 0, and the Completed panel shows a Level2
        // button but none for Level3.
        Assert.Equal(2, PlayerPrefs.GetInt("unlockedLevelsCount"));
        Assert.Equal(0, PlayerPrefs.GetInt("level1_DisableItemsCount"));
        Assert.NotNull(GameSession.Find("GameCanvas/Skull/Completed/Level2"));
        Assert.Null(GameSession.Find("GameCanvas/Skull/Completed/Level3"));

        Assert.Contains("share: I unlocked level 2!", session.Execute("click GameCanvas/Skull/Completed/Share"));
        var rated = session.Execute("click GameCanvas/Skull/Completed/Rate");
        Assert.Contains("url: https://play.google.com/store/apps/details?id=", rated);
        Assert.Contains("analytics: rate", rated);

        played = session.Run("click GameCanvas/Skull/Completed/Level2", "wait 1");

        Assert.Equal(MenuScene.LevelNumber.Level2, MenuScene._levelNumber);
        // Level 2 starts new, with just the generated pair at 99 each and three hidden items.
        Assert.Matches(@"^shelf: 0:item\d+x99 1:item\d+x99$", Line("shelf"));
        Assert.Equal(3, LevelController.GetLevelController()._disabledIemsList.Count);
        Assert.DoesNotContain("exception:", played);
    }

    [Fact]
    public void FinishingLevel3ShowsTheCakeInsteadOfTheSkull()
    {
        var session = TestGame.Start(OneStepFromTheEnd(3));
        Continue(session, 3);

        var played = session.Run("drop 0", "drop 2", "wait 30");

        // Level 3 ends on the cake: its music plays instead of the skull sound, and the Completed
        // panel is not open.
        Assert.Contains("music: showMenuCake", played);
        Assert.DoesNotContain("sound: getScull", played);
        Assert.DoesNotContain("exception:", played);
        Assert.Contains("Cake", GameSession.OpenWindows());
        Assert.DoesNotContain("Completed", GameSession.OpenWindows());
        Assert.NotNull(GameSession.Find("GameCanvas/Cake/CakeButtons/Menu"));
        Assert.Equal(0, PlayerPrefs.GetInt("level3_DisableItemsCount"));
    }

    [Fact]
    public void ALevelLeftForTheMenuContinuesWithItsShelfHiddenItemsAndCoins()
    {
        // A fresh level 1 starts its first item at 999, so dropping the pair leaves it at 998; the
        // level, shelf and hidden lines saved here must come back unchanged after going to the
        // menu and continuing.
        var session = TestGame.Start("{\"countCointName\": 25}");
        session.Run("click GameCanvas/MainMenu/Level1", "wait 1", "drop 0", "drop 1", "wait 4");
        var saved = new[] { Line("level"), Line("shelf"), Line("hidden") };
        Assert.Contains("0:item" + LevelController.GetLevelController().get_firstId() + "x998", saved[1]);

        var played = session.Run("click GameCanvas/SystemMenu/MenuBtn", "click GameCanvas/Sure/yes");
        Assert.Contains("MainMenu", GameSession.OpenWindows());
        played += Continue(session, 1);

        Assert.Equal(saved, new[] { Line("level"), Line("shelf"), Line("hidden") });
        Assert.Contains("coins: 25", saved[0]);
        Assert.Empty(GameSession.OpenWindows());
        Assert.DoesNotContain("exception:", played);
    }

    [Fact]
    public void IdleInALevelShowsTheHelpHandThenTheRaccoonsThought()
    {
        var session = TestGame.Start();
        // The checks fall at 4, 6, 16 and 22 s of idling: no hand, then the hand, then the
        // raccoon's thought with its sound, then no thought.
        session.Run("click GameCanvas/MainMenu/Level1", "wait 4");
        var hand = GameSession.Find("GameCanvas/HelpHand").GetComponent<Image>();
        Assert.False(hand.enabled);

        session.Execute("wait 2");
        Assert.True(hand.enabled);
        Assert.Null(GameSession.Find("GameCanvas/Raccoon/Think"));

        var played = session.Execute("wait 10");
        Assert.NotNull(GameSession.Find("GameCanvas/Raccoon/Think"));
        Assert.Contains("sound: think", played);

        session.Execute("wait 6");
        Assert.Null(GameSession.Find("GameCanvas/Raccoon/Think"));
        Assert.DoesNotContain("exception:", GameSession.Happened());
    }

    [Theory]
    [InlineData(1, "999", false)]
    [InlineData(2, "99", true)]
    [InlineData(3, "99", true)]
    public void NewLevelsAfterTheFirstLimitAndShowTheCounts(int level, string count, bool shown)
    {
        // Level 1 starts its items at 999 with the counts hidden, and later levels at 99 with the
        // counts shown; one drop lowers the first item's count by one, for example 99 to 98.
        var session = TestGame.Start(Prefs());
        session.Run("click GameCanvas/MainMenu/Level" + level, "wait 1");
        Assert.Contains("x" + count + " 1:", Line("shelf"));
        Assert.Equal(shown ? count : null, Count(0));

        session.Execute("drop 0");

        Assert.Contains("0:item" + LevelController.GetLevelController().get_firstId() + "x" + (int.Parse(count) - 1), Line("shelf"));
        Assert.Equal(shown ? (int.Parse(count) - 1).ToString() : null, Count(0));
    }

    [Fact]
    public void AnIngredientWhoseCountReachesZeroLeavesTheShelf()
    {
        var session = TestGame.Start(Prefs(TestGame.SavedLevel(3, new[] { 0, 3 }, new[] { 15, 16, 17 }, new[] { 1, 3 })));
        Continue(session, 3);
        Assert.Equal("1", Count(0));

        // Dropping the last item0 takes cell 0 off the shelf, and a second drop there is only
        // logged as 'cell 0 has no ingredient'.
        var played = session.Execute("drop 0");
        Assert.Equal("shelf: 1:item3x3", Line("shelf"));
        Assert.Null(Count(0));
        Assert.Contains("cell 0 has no ingredient", session.Execute("drop 0"));

        // item0, already in the cauldron, and item3 cook item1, which goes into the freed cell 0
        // with count 1 while item3 falls to 2; that cell is then found in level3_cell_0.
        played += session.Run("drop 1", "wait 4");

        Assert.Equal("shelf: 0:item1x1 1:item3x2", Line("shelf"));
        Assert.Equal("1", Count(0));
        Assert.Equal("2", Count(1));
        Assert.Contains("\"_itemId\":1,\"_count\":1", PlayerPrefs.GetString("level3_cell_0"));
        Assert.DoesNotContain("exception:", played);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    public void EachLevelContinuesAndSavesUnderItsOwnKeys(int level)
    {
        // Each level gets its own save with different items, so reading the wrong keys would show
        // another level's shelf or first hidden item.
        var session = TestGame.Start(Prefs(TestGame.SavedLevel(1, new[] { 0, 2 }, new[] { 15, 16, 17 }),
            TestGame.SavedLevel(2, new[] { 3, 4 }, new[] { 12, 13, 14 }), TestGame.SavedLevel(3, new[] { 5, 6 }, new[] { 9, 10, 11 })));
        var before = Enumerable.Range(1, 3).Select(n => PlayerPrefs.GetString("level" + n + "_cell_0")).ToList();
        var played = Continue(session, level);

        var items = new[] { new[] { 0, 2 }, new[] { 3, 4 }, new[] { 5, 6 } }[level - 1];
        Assert.Equal("shelf: 0:item" + items[0] + "x99 1:item" + items[1] + "x99", Line("shelf"));
        Assert.Equal(new[] { 15, 12, 9 }[level - 1], LevelController.GetLevelController()._disabledIemsList[0]);

        played += session.Run("drop 0", "click GameCanvas/SystemMenu/MenuBtn", "click GameCanvas/Sure/yes");

        // Only the played level's cell 0 changes, its 99 lowered to 98 by the drop; the other two
        // levels keep the strings read before.
        for (int n = 1; n <= 3; n++)
        {
            var cell = PlayerPrefs.GetString("level" + n + "_cell_0");
            if (n == level) Assert.Contains("\"_count\":98", cell);
            else Assert.Equal(before[n - 1], cell);
        }
        Assert.DoesNotContain("exception:", played);
    }
}
