/*
 * Checks a plain start: the game scene is active on its main menu, purchases are valid, menu music
 * plays, and the promo and difficulty servers are requested.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartOpensTheGameSceneOnItsMainMenuAndAsksTheServices()
    {
        var session = TestGame.Start();
        var happened = GameSession.Happened();

        Assert.Equal(1, Engine.ActiveScene);
        Assert.Contains("MainMenu", GameSession.OpenWindows());
        Assert.NotNull(GameSession.Find("GameCanvas/MainMenu/Level1"));
        Assert.True(PurchaseHandler.current.IsValidPurchases());
        Assert.Contains("music: bgMenu", happened);
        Assert.Contains("smartBanner", happened);
        Assert.Contains("complexity", happened);
        Assert.Equal(360, analyticDifficulty.instance().getSecondMaxTips());
    }
}
