/*
 * Checks GameController's level lookup, including level 0, levels past the end, and missing or
 * unreadable pack data. Also checks its start-up: one instance survives, the screen stays awake,
 * and the analytics, ads and EEA steps each run once.
 */
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class GameTests : EngineTest
{
    [Fact]
    public void Levels_are_1_based_with_0_giving_the_first_and_past_the_end_wrapping()
    {
        GameController game = EngineHost.Place<GameController>("GameController");

        // Levels are 1-based: level 1 and level 0 both give the first word, and 7 is expected to
        // wrap past the end of the pack to SUN.
        Assert.Equal("CAT", game.GetLevelWord(1));
        Assert.Equal("CAT", game.GetLevelWord(0));
        Assert.Equal("SUN", game.GetLevelWord(7));
        Assert.Equal(new[] { "sun_1", "sun_2", "sun_3" }, game.GetLevelSprites(7).Select(s => s.name));
    }

    [Theory]
    [InlineData("{\"Items\": []}")]
    [InlineData("not json")]
    public void Without_levels_words_are_empty_and_sprites_null(string packData)
    {
        // Replaces the pack file in this test's Resources with an empty Items array in one case
        // and with text that is not JSON in the other; neither may throw.
        Write("Resources/PackData/PackData.json", packData);
        GameController game = EngineHost.Place<GameController>("GameController");

        Assert.Equal("", game.GetLevelWord(3));
        Assert.Null(game.GetLevelSprites(3));
    }

    [Fact]
    public void Game_start_keeps_the_screen_awake_and_starts_the_services_once()
    {
        Write("eea.json", "{\"is_request_in_eea_or_unknown\": false}");
        GameController first = EngineHost.Place<GameController>("GameController");
        GameController second = EngineHost.Place<GameController>("GameController 2");
        Frames(3);

        // Compared with == rather than Assert.Null, since a destroyed component is expected to
        // compare equal to null.
        Assert.True(second == null);
        Assert.Same(first, GameController.Instance);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Assert.Equal(new[] { "session start" }, GoogleAnalyticsV4.Instance.hits);
        Assert.Equal(1, Count("MobileAds initialized"));
        Assert.IsType<AdRequest>(PluginInterface.MobileAdsInstance.bannerView.LastRequest);
        // The cache-miss message appearing exactly once shows that the start-up path ran once,
        // even with two GameControllers placed.
        Assert.Equal(1, Count("JSON Cache Not Found"));
        // AVInEU is written once the EEA check has answered from eea.json.
        Assert.True(PlayerPrefs.HasKey("AVInEU"));
    }
}
