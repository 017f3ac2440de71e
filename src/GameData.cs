using UnityEngine;

/// <summary>
/// The data that a run starts from.
/// </summary>
public static class GameData {

    public static int coinCount;
    public static int runnerIndex;

    /// <summary>
    /// Reads the starting data afresh from PlayerPrefs before the Run scene loads.
    /// </summary>
    public static void reload()
    {
        coinCount = PlayerPrefs.GetInt(Constants.Key_coinCount, 0);
        runnerIndex = PlayerPrefs.GetInt(Constants.Key_runnerIndex, 0);
    }
}
