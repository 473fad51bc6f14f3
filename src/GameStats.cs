/*
 * Keeps best-run statistics for two levels, each a LevelStats holding a time plus a per-player
 * adjective, death count and accuracy. Each level is stored as a seven-line text file in a
 * Dualtron folder under the common application data path. CheckAppDataFolder should run before
 * LoadLevelStats, since it creates the folder and writes default files for any that are missing,
 * and StreamReader throws on a missing file. UpdateLevelStats replaces a level's record only when
 * the first player's time beats the stored one, and SaveLevelStats writes both records back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System.IO;

/// <summary>
/// Index 0 of each array holds the first player's value and index 1 the second's, matching
/// UpdateLevel.
/// </summary>
public class LevelStats
{
    public float time;
    public string[] adjectives = new string[2];
    public uint[] deaths = new uint[2];
    public float[] accuracy = new float[2];

    public LevelStats() {
        // float.MaxValue as the default time means any recorded run beats it in UpdateLevel.
        time = float.MaxValue;
        adjectives[0] = "BOORING";
        adjectives[1] = "BOORING";
        deaths[0] = 0;
        deaths[1] = 0;
        accuracy[0] = 0f;
        accuracy[1] = 0f;
    }

    /// <summary>
    /// Reads the file into the fields: one value per line, in the order that Save writes them.
    /// </summary>
    public void Load(string path) {
        StreamReader sr = new StreamReader(path, Encoding.Default);
        string f_content = sr.ReadToEnd();
        sr.Close();

        // '\r' is dropped first, so files with CRLF endings give the same lines.
        string[] datas = f_content.Replace("\r", "").Split('\n');

        // Parsing uses the current culture, as Save's WriteLine does, and throws if a line is
        // missing or malformed.
        time = float.Parse(datas[0]);
        adjectives[0] = datas[1];
        adjectives[1] = datas[2];
        deaths[0] = uint.Parse(datas[3]);
        deaths[1] = uint.Parse(datas[4]);
        accuracy[0] = float.Parse(datas[5]);
        accuracy[1] = float.Parse(datas[6]);
    }

    /// <summary>
    /// Writes the fields to the file, overwriting it.
    /// </summary>
    public void Save(string path) {
        StreamWriter sw = new StreamWriter(path);
        sw.WriteLine(time);
        sw.WriteLine(adjectives[0]);
        sw.WriteLine(adjectives[1]);
        sw.WriteLine(deaths[0]);
        sw.WriteLine(deaths[1]);
        sw.WriteLine(accuracy[0]);
        sw.WriteLine(accuracy[1]);
        sw.Close();
    }
}

public static class GameStats
{
    public static LevelStats level1 = new LevelStats();
    public static LevelStats level2 = new LevelStats();

    static Dictionary<string, int> firstCounts = null;
    static Dictionary<string, int> secondCounts = null;

    static string appdata_dualtron = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\Dualtron";

    public static void CheckAppDataFolder() {
        if (!Directory.Exists(appdata_dualtron))
            Directory.CreateDirectory(appdata_dualtron);
        string path1 = appdata_dualtron + "\\level1.txt";
        string path2 = appdata_dualtron + "\\level2.txt";

        if (!File.Exists(path1))
            level1.Save(appdata_dualtron + "\\level1.txt");

        if (!File.Exists(path2))
            level2.Save(appdata_dualtron + "\\level2.txt");
    }

    /// <summary>
    /// Loads both levels from disk.
    /// </summary>
    public static void LoadLevelStats() {
        level1.Load(appdata_dualtron + "\\level1.txt");
        level2.Load(appdata_dualtron + "\\level2.txt");
    }

    public static void SaveLevelStats() {
        level1.Save(appdata_dualtron + "\\level1.txt");
        level2.Save(appdata_dualtron + "\\level2.txt");
    }

    /// <summary>
    /// Matches only the exact names Level1 and Level2, and any other name gives null;
    /// UpdateLevelStats, by contrast, lowercases first.
    /// </summary>
    public static LevelStats GetLevelStatsOfLevel(string levelname) {
        switch (levelname)
        {
            case "Level1":
                return level1;
            case "Level2":
                return level2;
            default:
                break;
        }
        return null;
    }

    static void UpdateLevel(ref LevelStats level, MetaGameStats p1Stats, string p1Adj, MetaGameStats p2Stats, string p2Adj) {
        // The whole record, both players included, is replaced only when the first player's
        // time_spent is strictly lower, so a tie keeps the old record.
        if (p1Stats.time_spent < level.time) {
            level.time = p1Stats.time_spent;

            uint p1BulletsShoot = p1Stats.bullets_hit + p1Stats.bullets_missed;
            uint p2BulletsShoot = p2Stats.bullets_hit + p2Stats.bullets_missed;
            // Accuracy is hits over shots, and zero shots give 0; for example, 6 hits and 2 misses
            // give 0.75.
            level.accuracy[0] = p1BulletsShoot == 0 ? 0 : (float)p1Stats.bullets_hit / p1BulletsShoot;
            level.accuracy[1] = p2BulletsShoot == 0 ? 0 : (float)p2Stats.bullets_hit / p2BulletsShoot;
            // Deaths are the sum of the three death causes counted in MetaGameStats.
            level.deaths[0] = p1Stats.death_bullet + p1Stats.death_enemy + p1Stats.death_floor;
            level.deaths[1] = p2Stats.death_bullet + p2Stats.death_enemy + p2Stats.death_floor;
            level.adjectives[0] = p1Adj;
            level.adjectives[1] = p2Adj;
        }
    }

    public static void UpdateLevelStats(string level_name, MetaGameStats p1Stats, string p1Adj, MetaGameStats p2Stats, string p2Adj) {
        // Lowercasing lets Level1 or LEVEL1 both match; unknown names are ignored.
        string lower_name = level_name.ToLower();
        switch (lower_name)
        {
            case "level1":
                UpdateLevel(ref level1, p1Stats, p1Adj, p2Stats, p2Adj);
                break;
            case "level2":
                UpdateLevel(ref level2, p1Stats, p1Adj, p2Stats, p2Adj);
                break;
            default:
                break;
        }
    }
}
