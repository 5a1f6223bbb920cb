using UnityEngine;

/// <summary>
/// Counts taps over all runs and save-me purchases, unlocking each achievement once (kept in
/// PlayerPrefs), logging it through EventManager and reporting it to the game service.
/// </summary>
public class AchievementsManager : MonoBehaviour
{
    public static AchievementsManager Instance;

    public enum AchievementType
    {
        Taps100,
        Taps1000,
        Taps10000,
        SaveFor20,
        SaveFor80,
        SaveFor320,
    }

    // Thresholds line up with the enum: three tap counts, then three save-me prices.
    private int[] tapsNeeded = new int[] { 100, 1000, 10000 };
    private int[] priceNeeded = new int[] { 20, 80, 320 };
    private int taps;

    void Awake()
    {
        Instance = this;
        taps = PlayerPrefs.GetInt("achievementTaps", 0);
    }

    public void AddTap()
    {
        taps++;
        PlayerPrefs.SetInt("achievementTaps", taps);
        for (int i = 0; i < tapsNeeded.Length; i++)
        {
            if (taps >= tapsNeeded[i])
            {
                Unlock((AchievementType)i);
            }
        }
    }

    /// <summary>
    /// Called with the price paid for a save-me (20 for the first in a run, then doubling).
    /// </summary>
    public void CheckSaveForPriceAchievement(int price)
    {
        for (int i = 0; i < priceNeeded.Length; i++)
        {
            if (price >= priceNeeded[i])
            {
                Unlock((AchievementType)(tapsNeeded.Length + i));
            }
        }
    }

    private void Unlock(AchievementType achievement)
    {
        string key = "achievement_" + achievement;
        if (PlayerPrefs.GetInt(key, 0) == 1)
        {
            return;
        }
        PlayerPrefs.SetInt(key, 1);
        Debug.Log("Achievement unlocked: " + achievement);
        EventManager.Instance.LogEvemnAchievement(achievement);
        PluginManager.ReportAchievement(achievement.ToString());
    }
}
