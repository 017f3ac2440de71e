using UnityEngine;

/// <summary>
/// The runner's place on the track, kept current by the run's code.
/// </summary>
public class RunnerController : MonoBehaviour {

    /// <summary>
    /// How far along the map the runner is, and the block it is on.
    /// </summary>
    public float runnerMapLength;
    public Block runnerBlock;
}
