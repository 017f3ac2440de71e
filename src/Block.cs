using UnityEngine;

/// <summary>
/// A piece of track.
/// </summary>
public class Block {

    public BLOCK_TYPE type;
    /// <summary>
    /// Map length where the block starts, and how long it is.
    /// </summary>
    public float startLength;
    public float length;
    /// <summary>
    /// World point where the block starts, and the heading it runs in.
    /// </summary>
    public Vector3 origin;
    public DIRECTION direction;
}
