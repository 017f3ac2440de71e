/// <summary>
/// Headings that a track can run in, a quarter turn apart clockwise seen from above.
/// </summary>
public enum DIRECTION {
    NORTH,
    EAST,
    SOUTH,
    WEST
}
