/*
 * Checks PowerupController's static upgrade and reset rules without a scene, reading the coin
 * count straight from PlayerPrefs. getTextForStore's six entries are compared as magnet duration,
 * magnet price, shield duration, shield price, magnet level and shield level.
 */
using UnityEngine;
using Xunit;

// The engine's state (PlayerPrefs, the loaded scene, Time, Input) is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// PowerupController's store rules, which need no scene.
/// </summary>
public class StoreTests {

    public StoreTests()
    {
        // A new instance runs for each test, so every test starts with no stored coins or levels
        // unless it sets them.
        PlayerPrefs.DeleteAll();
    }

    private static int coins()
    {
        return PlayerPrefs.GetInt(Constants.Key_coinCount, 0);
    }

    [Fact]
    public void upgradesChargeTheNextLevelsPriceAndLevelUp()
    {
        PowerupController.reset();
        Assert.True(PowerupController.upgradeMagnet());
        Assert.True(PowerupController.upgradeShield());
        // reset leaves 10000 coins, and the first levels cost 1000 for the magnet and 1500 for the
        // shield.
        Assert.Equal(10000 - 1000 - 1500, coins());
        // Next magnet level: 8 + 2 * 3 s for 2500; next shield level: 6 + 2 * 2 s for 3500.
        Assert.Equal(new[] { 14, 2500, 10, 3500, 1, 1 }, PowerupController.getTextForStore());
    }

    [Fact]
    public void upgradesWithTooFewCoinsFailAndChargeNothing()
    {
        PlayerPrefs.SetInt(Constants.Key_coinCount, 999);
        Assert.False(PowerupController.upgradeMagnet());
        Assert.False(PowerupController.upgradeShield());
        Assert.Equal(999, coins());
        Assert.Equal(new[] { 11, 1000, 8, 1500, 0, 0 }, PowerupController.getTextForStore());
    }

    [Fact]
    public void levelFourIsTheCapUntilReset()
    {
        PlayerPrefs.SetInt(Constants.Key_coinCount, 100000);
        // Four upgrades of each reach the level-four cap, costing 19500 in total for the magnet
        // and 28000 for the shield.
        for (int i = 0; i < 4; i++)
        {
            Assert.True(PowerupController.upgradeMagnet());
            Assert.True(PowerupController.upgradeShield());
        }
        int left = 100000 - 19500 - 28000;
        Assert.Equal(left, coins());

        // At the cap an upgrade still returns true but charges nothing.
        Assert.True(PowerupController.upgradeMagnet());
        Assert.True(PowerupController.upgradeShield());
        Assert.Equal(left, coins());
        // Past the cap the store reads the trailing 0 price.
        Assert.Equal(new[] { 23, 0, 16, 0, 4, 4 }, PowerupController.getTextForStore());

        // reset restores 10000 coins and sets both levels back to zero.
        PowerupController.reset();
        Assert.Equal(10000, coins());
        Assert.Equal(new[] { 11, 1000, 8, 1500, 0, 0 }, PowerupController.getTextForStore());
    }
}
