/*
 * Checks the main menu's behaviour by building it through MenuScene, driving it with act, swipe
 * and frames, and reading its objects, PlayerPrefs and GameData afterwards. Each test starts from
 * empty PlayerPrefs and seeds only the keys it needs before build, because Start reads the saved
 * runner and coins. Statics that nothing here resets, such as Time.time, keep their values from
 * test to test.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The main menu's jobs, through the example's scene.
/// </summary>
public class MenuTests {

    /// <summary>
    /// xUnit makes a new instance for every test, so each one begins with empty prefs; DeleteAll
    /// loads the file first and then drops its values, so nothing saved on disk leaks in.
    /// </summary>
    public MenuTests()
    {
        PlayerPrefs.DeleteAll();
    }

    private static int coins()
    {
        return PlayerPrefs.GetInt(Constants.Key_coinCount, 0);
    }

    [Fact]
    public void startClampsTheSavedRunnerAndShowsOnlyTheMainMenu()
    {
        // Index 7 is past the four runners; the asserts expect it clamped to the last, runner 3.
        PlayerPrefs.SetInt(Constants.Key_runnerIndex, 7);
        PlayerPrefs.SetInt(Constants.Key_coinCount, 1234);
        PrincessMainMenu menu = MenuScene.build();

        Assert.Equal(3, MenuScene.runnerShown(menu));
        Assert.Equal(3, PrincessMainMenu.globalRunnerIndex);
        Assert.Equal("1234", menu.coinText.text);
        Assert.True(menu.mainMenu.activeSelf);
        Assert.False(menu.store.activeSelf);
        Assert.False(menu.moreCoin.activeSelf);
        Assert.True(menu.buy.activeSelf);
        // Runner 3 is not bought, so Buy shows with its price.
        Assert.Equal("5000", menu.priceText.text);
    }

    [Fact]
    public void arrowsSaveTheChoiceAndStopAtEitherEnd()
    {
        PrincessMainMenu menu = MenuScene.build();
        // With empty prefs the menu starts at runner 0; going left stays there and hides the left
        // arrow.
        MenuScene.act(menu, "runner-left");
        Assert.Equal(0, MenuScene.runnerShown(menu));
        Assert.False(menu.runnerLeft.activeSelf);
        Assert.True(menu.runnerRight.activeSelf);

        MenuScene.act(menu, "runner-right");
        Assert.True(menu.runnerLeft.activeSelf);
        Assert.True(menu.runnerRight.activeSelf);
        // One step plus three more would reach index 4; the view stops at 3, saves 3 and hides the
        // right arrow.
        for (int i = 0; i < 3; i++)
        {
            MenuScene.act(menu, "runner-right");
        }
        Assert.Equal(3, MenuScene.runnerShown(menu));
        Assert.Equal(3, PlayerPrefs.GetInt(Constants.Key_runnerIndex, 0));
        Assert.True(menu.runnerLeft.activeSelf);
        Assert.False(menu.runnerRight.activeSelf);
    }

    [Fact]
    public void aSwipeSwitchesOneRunnerAndAShortDragNone()
    {
        PrincessMainMenu menu = MenuScene.build();
        MenuScene.act(menu, "swipe-left");
        Assert.Equal(1, MenuScene.runnerShown(menu));
        // A 10-wide drag is expected to switch nothing, while the 100-wide swipes do.
        MenuScene.swipe(menu, 10);
        MenuScene.frames(menu, 10);
        Assert.Equal(1, MenuScene.runnerShown(menu));
        MenuScene.act(menu, "swipe-right");
        Assert.Equal(0, MenuScene.runnerShown(menu));
    }

    [Fact]
    public void buyingChargesAndShowsRunOrAsksForMoreCoins()
    {
        // 2500 coins buy runner 1 and leave 500, so it costs 2000; runner 2 costs more than 500,
        // so the second buy charges nothing and asks for more coins.
        PlayerPrefs.SetInt(Constants.Key_coinCount, 2500);
        PrincessMainMenu menu = MenuScene.build();
        MenuScene.act(menu, "runner-right");
        MenuScene.act(menu, "runner-buy");
        Assert.Equal(500, coins());
        Assert.Equal("500", menu.coinText.text);
        Assert.True(menu.run.activeSelf);
        Assert.False(menu.buy.activeSelf);

        MenuScene.act(menu, "runner-right");
        MenuScene.act(menu, "runner-buy");
        Assert.Equal(500, coins());
        Assert.True(menu.moreCoin.activeSelf);
        Assert.True(menu.buy.activeSelf);
        Assert.False(menu.run.activeSelf);
    }

    [Fact]
    public void playReloadsTheGameDataAndLoadsTheRunScene()
    {
        PlayerPrefs.SetInt(Constants.Key_coinCount, 42);
        // Key "runnerEnabled1" marks runner 1 as enabled before the menu starts.
        PlayerPrefs.SetInt(Constants.Key_runnerEnabled + 1, 1);
        PrincessMainMenu menu = MenuScene.build();
        MenuScene.act(menu, "runner-right");
        MenuScene.act(menu, "Play");

        // Play is expected to read GameData from the prefs set above, 42 coins and runner 1.
        Assert.Equal(42, GameData.coinCount);
        Assert.Equal(1, GameData.runnerIndex);
        Assert.Equal(1, PrincessMainMenu.globalRunnerIndex);
        Assert.Equal(Constants.Scene_Run, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void theStoreShowsTheNextLevelsAndRefreshesAfterAnUpgrade()
    {
        PowerupController.reset();
        PrincessMainMenu menu = MenuScene.build();
        MenuScene.act(menu, "Store");
        Assert.False(menu.mainMenu.activeSelf);
        // Order as in storeTexts: total coins, magnet seconds, magnet cost, shield seconds, shield
        // cost. The magnet upgrade below takes 1000 (10000 to 9000), raises the seconds from 11 to
        // 14 and the next cost to 2500, and lights the first magnet lamp.
        Assert.Equal(new[] { "10000", "11", "1000", "8", "1500" }, storeTexts(menu));
        Assert.False(menu.magnetLevels[0].gameObject.activeSelf);

        MenuScene.act(menu, "magnet-upgrade");
        Assert.Equal(new[] { "9000", "14", "2500", "8", "1500" }, storeTexts(menu));
        Assert.True(menu.magnetLevels[0].gameObject.activeSelf);
        Assert.False(menu.magnetLevels[1].gameObject.activeSelf);
        Assert.False(menu.invincibleLevels[0].gameObject.activeSelf);

        MenuScene.act(menu, "exit-store");
        Assert.False(menu.store.activeSelf);
        Assert.True(menu.mainMenu.activeSelf);
        // After leaving the store, the main menu's coins match the store total left by the
        // upgrade.
        Assert.Equal("9000", menu.coinText.text);
    }

    private static string[] storeTexts(PrincessMainMenu menu)
    {
        return new[] { menu.storeTotalCoinText.text, menu.storeMagnetTimeText.text, menu.storeMagnetCoinText.text,
            menu.storeInvincibleTimeText.text, menu.storeInvincibleCoinText.text };
    }

    [Fact]
    public void anIdleRunnerShowsOffAfterTwoSecondsForFour()
    {
        // build runs 10 frames of 0.05 s; the show starts at frame 40 or 41 and ends 80 or 81 later.
        PrincessMainMenu menu = MenuScene.build();
        // With empty prefs, runner 0 is the one shown.
        Animator animator = menu.runners[0].GetComponent<Animator>();
        // Counting build's ten frames: 38 frames is before the show starts at 40 or 41, 42 is
        // within it, 118 is still within it, and 124 is past its end at 120 or 122.
        MenuScene.frames(menu, 28);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
        MenuScene.frames(menu, 4);
        Assert.False(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
        MenuScene.frames(menu, 76);
        Assert.False(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
        MenuScene.frames(menu, 6);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
    }
}
