using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's part for the Run scene, and the run's code that lies outside the first commit: lays
/// blocks ahead of the runner (generate for each), moves the runner at a steady speed, destroys the
/// blocks passed, and tells each power-up event as a player would notice it.
/// </summary>
public class RunScene {

    public const float frameTime = 0.02f;
    public const float speed = 20f;
    /// <summary>
    /// The runner's body height, so that an item 2.3 up is within the 1.6 pickup distance.
    /// </summary>
    public const float bodyHeight = 1.5f;
    /// <summary>
    /// The track laid when the scene asks for more: a short block, a dragon, and a quarter turn
    /// right after the third block and back left after the fifth.
    /// </summary>
    private static readonly BLOCK_TYPE[] patternTypes = { BLOCK_TYPE.NORMAL, BLOCK_TYPE.NORMAL, BLOCK_TYPE.NORMAL, BLOCK_TYPE.DRAGON, BLOCK_TYPE.NORMAL };
    private static readonly float[] patternLengths = { 30, 12, 40, 20, 25 };
    private static readonly int[] patternTurns = { 0, 0, 1, 0, -1 };

    public readonly PowerupController controller;
    public readonly RunnerController runner;
    public readonly ForceField3Y3 forceField;
    public readonly ParticleSystem particle;

    private readonly List<Block> blocks = new List<Block>();
    private int laidCount;
    private float laidLength;
    private Vector3 laidEnd;
    private DIRECTION heading = DIRECTION.NORTH;
    private float magnetPickupTime;
    private float shieldPickupTime;
    private bool blinkingTold;

    public RunScene()
    {
        SceneManager.LoadScene(Constants.Scene_Run);
        GameObject particleObject = new GameObject("MagnetParticle");
        particleObject.tag = "particle";
        particle = particleObject.AddComponent<ParticleSystem>();

        GameObject runnerObject = new GameObject("Runner");
        runner = runnerObject.AddComponent<RunnerController>();
        forceField = runnerObject.AddComponent<ForceField3Y3>();
        controller = runnerObject.AddComponent<PowerupController>();
        controller.magnet = new GameObject("Magnet");
        controller.invincible = new GameObject("Invincible");
        runnerObject.SendMessage("Start");
    }

    /// <summary>
    /// Lays the next block at the end of the track and hands it to generate.
    /// </summary>
    public Block lay(BLOCK_TYPE type, float length)
    {
        Block block = new Block { type = type, startLength = laidLength, length = length, origin = laidEnd, direction = heading };
        blocks.Add(block);
        laidCount++;
        laidLength += length;
        laidEnd = laidEnd + along(heading, length);

        bool magnetShown = controller.magnet.activeSelf;
        bool shieldShown = controller.invincible.activeSelf;
        controller.generate(block);
        string onBlock = " on block " + laidCount + " (" + type + ", " + length + " long, " + heading + ")";
        if (!magnetShown && controller.magnet.activeSelf)
        {
            tell("magnet placed at " + controller.magnet.transform.position + onBlock);
        }
        if (!shieldShown && controller.invincible.activeSelf)
        {
            tell("shield placed at " + controller.invincible.transform.position + onBlock);
        }
        return block;
    }

    private void layPattern()
    {
        int i = laidCount % patternTypes.Length;
        lay(patternTypes[i], patternLengths[i]);
        heading = (DIRECTION)(((int)heading + patternTurns[i] + 4) % 4);
    }

    /// <summary>
    /// One frame: time advances, the runner moves along the track, then Update.
    /// </summary>
    public void frame()
    {
        while (laidLength < runner.runnerMapLength + 60)
        {
            layPattern();
        }
        Time.deltaTime = frameTime;
        Time.time += frameTime;
        runner.runnerMapLength += speed * frameTime;
        runner.runnerBlock = blocks.Find(b => b.startLength + b.length > runner.runnerMapLength);
        runner.transform.position = runner.runnerBlock.origin
            + along(runner.runnerBlock.direction, runner.runnerMapLength - runner.runnerBlock.startLength) + Vector3.up * bodyHeight;

        bool magnetShown = controller.magnet.activeSelf;
        bool shieldShown = controller.invincible.activeSelf;
        bool magnetOn = controller.isMagnetOn;
        bool shieldOn = controller.isInvincibleOn;
        runner.gameObject.SendMessage("Update");

        if (magnetShown && !controller.magnet.activeSelf)
        {
            magnetPickupTime = Time.time;
            tell("magnet picked up");
        }
        if (shieldShown && !controller.invincible.activeSelf)
        {
            shieldPickupTime = Time.time;
            blinkingTold = false;
            tell("shield picked up");
        }
        if (controller.isInvincibleOn && !forceField.isOn && !blinkingTold)
        {
            blinkingTold = true;
            tell("shield blinking");
        }
        if (magnetOn && !controller.isMagnetOn)
        {
            tell(string.Format(CultureInfo.InvariantCulture, "magnet off, {0:F1} s after pickup", Time.time - magnetPickupTime));
        }
        if (shieldOn && !controller.isInvincibleOn)
        {
            tell(string.Format(CultureInfo.InvariantCulture, "shield off, {0:F1} s after pickup, on a {1} block", Time.time - shieldPickupTime, runner.runnerBlock.type));
        }

        while (blocks[0].startLength + blocks[0].length < runner.runnerMapLength)
        {
            controller.destroy(blocks[0]);
            blocks.RemoveAt(0);
        }
    }

    /// <summary>
    /// The world offset of going distance along the direction; Helper's offset is 7.5 long.
    /// </summary>
    private static Vector3 along(DIRECTION direction, float distance)
    {
        return Helper.directionToOffset(direction) * (distance / 7.5f);
    }

    private void tell(string text)
    {
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0,7:F2} s {1,8:F1} m  {2}", Time.time, runner.runnerMapLength, text));
    }
}
