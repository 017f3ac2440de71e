/*
 * Drives PowerupController through a RunScene: blocks are passed to generate and destroy to check
 * where the magnet and shield items appear and when they vanish, and scene frames are stepped
 * until the controller reports a power-up on or off, with Time.time measuring how long it lasted.
 * The helpers loop with fixed caps of 200 blocks and 100000 frames, so a condition that never
 * comes true ends the loop and leaves the assertions after it to fail.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The power-ups on a track, through the example's Run scene and the real PowerupController.
/// </summary>
public class RunTests {

    private readonly RunScene run;
    private readonly PowerupController controller;

    public RunTests()
    {
        // xUnit builds a new instance for each test, so each test starts from empty PlayerPrefs
        // and its own scene.
        PlayerPrefs.DeleteAll();
        run = new RunScene();
        controller = run.controller;
    }

    /// <summary>
    /// Long NORMAL blocks far enough along for any gap, until the item is placed.
    /// </summary>
    private Block generateUntilShown(GameObject item, Vector3 origin, DIRECTION direction)
    {
        // This stays null if the item is already shown, because the loop never runs. After 200
        // misses it returns the last block with the item still hidden.
        Block block = null;
        for (int i = 0; i < 200 && !item.activeSelf; i++)
        {
            // startLength begins at 5000, far past the shortest gap of 300, and steps by the block
            // length of 40, so each block follows the last.
            block = new Block { type = BLOCK_TYPE.NORMAL, startLength = 5000 + 40 * i, length = 40, origin = origin, direction = direction };
            controller.generate(block);
        }
        return block;
    }

    private static void frameUntil(RunScene scene, System.Func<bool> done)
    {
        for (int i = 0; i < 100000 && !done(); i++)
        {
            scene.frame();
        }
    }

    [Fact]
    public void generatePlacesItemsOnlyOnLongNormalBlocksPastTheGap()
    {
        controller.generate(new Block { type = BLOCK_TYPE.DRAGON, startLength = 5000, length = 40 });
        controller.generate(new Block { type = BLOCK_TYPE.NORMAL, startLength = 5000, length = 14 });
        // No gap is shorter than 300.
        controller.generate(new Block { type = BLOCK_TYPE.NORMAL, startLength = 299, length = 40 });
        Assert.False(controller.magnet.activeSelf);
        Assert.False(controller.invincible.activeSelf);

        generateUntilShown(controller.magnet, new Vector3(100, 0, 50), DIRECTION.EAST);
        // Going east adds the 7.5 offset to x, so 100 + 7.5 = 107.5, and the item sits at a height
        // of 2.3.
        Assert.Equal(new Vector3(107.5f, 2.3f, 50), controller.magnet.transform.position);
        Assert.Equal(90, controller.magnet.transform.rotation.eulerAngles.y);
    }

    [Fact]
    public void destroyClearsAnItemPassedByAndNotOneAhead()
    {
        Block block = generateUntilShown(controller.magnet, new Vector3(0, 0, 0), DIRECTION.NORTH);
        controller.destroy(block);
        Assert.True(controller.magnet.activeSelf);
        // A block that starts where the item's block ends is one the runner has already passed, so
        // the item is cleared.
        controller.destroy(new Block { startLength = block.startLength + block.length, length = 40 });
        Assert.False(controller.magnet.activeSelf);
    }

    [Fact]
    public void aPickedUpMagnetLastsEightSecondsAndThreeALevel()
    {
        // After reset, one upgrade puts the magnet at level one, which lasts 8 + 3 = 11 s.
        PowerupController.reset();
        PowerupController.upgradeMagnet();
        RunScene levelOne = new RunScene();
        frameUntil(levelOne, () => levelOne.controller.isMagnetOn);
        float start = Time.time;
        Assert.True(levelOne.particle.isPlaying);

        frameUntil(levelOne, () => !levelOne.controller.isMagnetOn);
        // Each frame near the item picks it up again, restarting the time.
        Assert.InRange(Time.time - start, 11f, 11.3f);
        Assert.False(levelOne.particle.isPlaying);
    }

    [Fact]
    public void theShieldBlinksAtItsEndAndHoldsOverADragon()
    {
        Block block;
        do
        {
            block = run.lay(BLOCK_TYPE.NORMAL, 20);
        } while (!controller.invincible.activeSelf);
        // The item sits 7.5 into its block, as in the magnet placement test.
        float item = block.startLength + 7.5f;
        // The 6 s shield ends 120 past the item, on the dragon.
        while (block.startLength + block.length < item + 100)
        {
            block = run.lay(BLOCK_TYPE.NORMAL, 20);
        }
        run.lay(BLOCK_TYPE.DRAGON, 60);
        run.lay(BLOCK_TYPE.NORMAL, 100);

        frameUntil(run, () => controller.isInvincibleOn);
        float start = Time.time;
        // Until 4.7 s the force field must be on in every frame. In the next 0.8 s at least one
        // frame must show it off.
        while (Time.time - start < 4.7f)
        {
            Assert.True(run.forceField.isOn);
            run.frame();
        }
        bool blinked = false;
        while (Time.time - start < 5.5f)
        {
            blinked |= !run.forceField.isOn;
            run.frame();
        }
        Assert.True(blinked);
        // Past 6.5 s the runner is still on the dragon, so the shield outlasts its time there.
        frameUntil(run, () => Time.time - start > 6.5f);
        Assert.True(controller.isInvincibleOn);
        Assert.Equal(BLOCK_TYPE.DRAGON, run.runner.runnerBlock.type);

        // The shield ends only once a NORMAL block is reached, with at least 7.5 of that block
        // still ahead.
        frameUntil(run, () => !controller.isInvincibleOn);
        Block end = run.runner.runnerBlock;
        Assert.Equal(BLOCK_TYPE.NORMAL, end.type);
        Assert.True(end.startLength + end.length - run.runner.runnerMapLength >= 7.5f);
        Assert.False(run.forceField.isOn);
    }
}
