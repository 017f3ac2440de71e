using UnityEngine;

/// <summary>
/// Turns a block's direction into world offsets and rotations.
/// </summary>
public static class Helper {

    /// <summary>
    /// Offset from a block's origin to the point 7.5 along its direction, where items are placed.
    /// </summary>
    public static Vector3 directionToOffset(DIRECTION direction)
    {
        switch (direction)
        {
            case DIRECTION.EAST:
                return new Vector3(7.5f, 0, 0);
            case DIRECTION.SOUTH:
                return new Vector3(0, 0, -7.5f);
            case DIRECTION.WEST:
                return new Vector3(-7.5f, 0, 0);
            default:
                return new Vector3(0, 0, 7.5f);
        }
    }

    public static Quaternion directionToMagnetRotate(DIRECTION direction)
    {
        return directionToRotate(direction);
    }

    public static Quaternion directionToInvincibleRotate(DIRECTION direction)
    {
        return directionToRotate(direction);
    }

    /// <summary>
    /// Turned about the up axis to face the direction.
    /// </summary>
    private static Quaternion directionToRotate(DIRECTION direction)
    {
        return Quaternion.Euler(0, 90 * (int)direction, 0);
    }
}
