/// <summary>
/// Index into PluginsBinding.leaderboardsNames.
/// </summary>
public enum LeaderboardName
{
    TotalScore = 0,
}
