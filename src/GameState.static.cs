/// <summary>
/// Global flags; the helpers tie PvP spawning and lives to PvP, and prefab-driven player UI to
/// every other mode.
/// </summary>
public static class GameState
{
    public static bool isOnline;

    public static GameMode gameMode;

    public enum GameMode
    {
        Adventure,
        PvP
    }

    public static bool CurrentGameModeImplyPvpSpawning() => gameMode == GameMode.PvP;

    public static bool IsPlayerUIDeterminedByPrefab() => gameMode != GameMode.PvP;

    public static bool CurrentGameModeImplyLifes() => gameMode == GameMode.PvP;
}
