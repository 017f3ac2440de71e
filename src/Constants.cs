/// <summary>
/// PlayerPrefs keys and scene names shared by the game's scripts.
/// </summary>
public static class Constants {

    /// <summary>
    /// PlayerPrefs keys
    /// </summary>
    public static readonly string Key_coinCount = "coinCount";
    public static readonly string Key_runnerIndex = "runnerIndex";
    /// <summary>
    /// The runner's index is appended, e.g. "runnerEnabled2".
    /// </summary>
    public static readonly string Key_runnerEnabled = "runnerEnabled";

    /// <summary>
    /// The run scene
    /// </summary>
    public static readonly string Scene_Run = "Run";
}
