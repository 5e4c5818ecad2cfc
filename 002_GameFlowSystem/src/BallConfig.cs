/*
 * Holds the downloadable list of ball stats and looks balls and their levels up by name and index.
 * Once a load succeeds, each level name is localized through the "id_level" format. Lookups never
 * return a missing ball: an unknown name falls back to the first entry, so the list must hold at
 * least one ball. An out-of-range level falls back to level 0, or to null when defaultValue is
 * false.
 */
using ProtoBuf;
using UnityEngine;

public class BallConfig : DownloadableConfig<BallConfig, UnityBallConfig> {
    protected override void OnLoadConfigSucceeded(BundleInfo bundleInfo, object customData) {
        base.OnLoadConfigSucceeded(bundleInfo, customData);

        if (Config.BallStatList != null) {
            foreach (BallStats ball in Config.BallStatList) {
                if (ball.BallLevels != null) {
                    foreach (BallLevel ballLevel in ball.BallLevels) {
                        // The stored Name is passed as the format argument, so the localized text
                        // must contain a {0} placeholder for it to appear.
                        ballLevel.LocalizeName = string.Format(Localization.instance.Get("id_level"), ballLevel.Name);
                    }
                }
            }
        }
    }

    public BallStats GetBallStats(string name) {
        foreach (BallStats ball in Config.BallStatList) {
            if (ball.Name == name) {
                return ball;
            }
        }

        // An unknown name returns the first ball. GetBallStatsIndex returns index 0 in the same
        // case, keeping both consistent.
        return Config.BallStatList[0];
    }

    public BallLevel GetBallLevel(string name, int level, bool defaultValue = true) {
        BallStats ball = GetBallStats(name);

        return ball.GetBallLevel(level, defaultValue);
    }

    public int GetBallStatsIndex(string name) {
        foreach (BallStats ball in Config.BallStatList) {
            if (ball.Name == name) {
                return Config.BallStatList.IndexOf(ball);
            }
        }

        return 0;
    }

    /// <summary>
    /// Gets the currently user equipped ball level.
    /// Use this when the equipped ball level is needed but not when specifying the level stats (like level collection in shop)
    /// </summary>
    public BallLevel GetEquippedBallLevel() {
        if (UnityService<PersistentManager>.Instance.ProfilePlayerStats != null) {
            return GetBallLevel(UnityService<PersistentManager>.Instance.ProfilePlayerStats.EquippedBallName,
                    UnityService<PersistentManager>.Instance.ProfilePlayerStats.EquippedBallLevel);
        }
        else {
            // With no profile, an empty name and level -1 resolve through the fallbacks to level 0
            // of the first ball.
            return GetBallLevel(string.Empty, -1);
        }
    }

    public BallStats GetEquippedBallStats() {
        return GetBallStats(UnityService<PersistentManager>.Instance.ProfilePlayerStats.EquippedBallName);
    }
}

public static class BallConfigExtension {
    public static BallLevel GetBallLevel(this BallStats ball, int level, bool defaultValue = true) {
        // Example: with 3 levels, level 3 or -1 returns level 0, or null when defaultValue is
        // false.
        if (level >= 0 && level < ball.BallLevels.Count) {
            return ball.BallLevels[level];
        }
        else {
            return defaultValue ? ball.BallLevels[0] : null;
        }
    }

    public static int GetMaxBallLevelIndex(this BallStats ball) {
        // Returns -1 when the ball has no levels.
        return ball.BallLevels.Count - 1;
    }

    public static BallLevel GetEquippedBallLevel(this BallStats ball) {
        return ball.GetBallLevel(UnityService<PersistentManager>.Instance.ProfilePlayerStats.EquippedBallLevel);
    }

    public static BallLevel GetAvailableBallLevel(this BallStats ball) {
        // Clamps a negative equipped level to 0 before the lookup. For example, -1 becomes level
        // 0.
        int availableBallLevel = Mathf.Max(UnityService<PersistentManager>.Instance.ProfilePlayerStats.EquippedBallLevel, 0);

        return ball.GetBallLevel(availableBallLevel);
    }
}
