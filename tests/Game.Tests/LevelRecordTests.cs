/*
 * Tests for per-level records saved to the stats folder. Each update passes two run results, one
 * per player, with an adjective for each. Only the first run's time is compared against the stored
 * best, and a new record replaces the old one as a whole. Exact-case lookup is checked against
 * case-insensitive update.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class LevelRecordTests : SceneTest
{
    /// <summary>
    /// Builds one run's stats from a time, bullets hit and missed, and deaths.
    /// </summary>
    static MetaGameStats Run(float time, uint hit, uint missed, uint deaths)
    {
        MetaGameStats stats = new MetaGameStats();
        stats.time_spent = time;
        stats.bullets_hit = hit;
        stats.bullets_missed = missed;
        stats.death_floor = deaths;
        return stats;
    }

    [Fact]
    public void RecordsAreWrittenAndReadBackAndOnlyAFasterRunReplacesThem()
    {
        GameStats.CheckAppDataFolder();
        // Preparing the folder leaves exactly two files in it.
        Assert.Equal(2, Directory.GetFiles(StatsFolder).Length);

        GameStats.UpdateLevelStats("Level2", Run(95.5f, 3, 1, 2), "Jumper", Run(200f, 0, 0, 1), "BOORING");
        GameStats.SaveLevelStats();
        // The in-memory record is cleared so the asserts below can only pass if the data comes
        // back from disk.
        GameStats.level2 = new LevelStats();
        GameStats.LoadLevelStats();

        LevelStats record = GameStats.GetLevelStatsOfLevel("Level2");
        Assert.Equal(95.5f, record.time);
        Assert.Equal(new[] { "Jumper", "BOORING" }, record.adjectives);
        Assert.Equal(new uint[] { 2, 1 }, record.deaths);
        // Accuracy is hit divided by shots fired: 3 of 4 gives 0.75, and a run that fired no shots
        // gives 0.
        Assert.Equal(new[] { 0.75f, 0f }, record.accuracy);
        Assert.Equal(float.MaxValue, GameStats.GetLevelStatsOfLevel("Level1").time);

        // Player 1's time of 96 is slower than 95.5, so nothing is replaced, even though Player
        // 2's time of 1 is shorter. The object read above would show any change in place.
        GameStats.UpdateLevelStats("Level2", Run(96f, 9, 0, 0), "Master Sniper", Run(1f, 0, 0, 0), "Jumper");
        Assert.Equal(95.5f, record.time);
        Assert.Equal("Jumper", record.adjectives[0]);
    }

    [Fact]
    public void LookupIsExactButUpdatesMatchAnyCaseAndUnknownLevelsAreIgnored()
    {
        Assert.Null(GameStats.GetLevelStatsOfLevel("level1"));
        Assert.Null(GameStats.GetLevelStatsOfLevel("Level3"));

        // Updates match level names in any case, so LEVEL1 sets level1's time to 10. An unknown
        // level is ignored and leaves level2 untouched.
        GameStats.UpdateLevelStats("LEVEL1", Run(10f, 0, 0, 0), "A", Run(0f, 0, 0, 0), "B");
        GameStats.UpdateLevelStats("Level3", Run(5f, 0, 0, 0), "C", Run(0f, 0, 0, 0), "D");
        Assert.Equal(10f, GameStats.level1.time);
        Assert.Equal(float.MaxValue, GameStats.level2.time);
    }
}
