/// <summary>
/// Kinds of track piece; no items are placed on a dragon.
/// </summary>
public enum BLOCK_TYPE {
    NORMAL,
    DRAGON
}
