/*
 * Drives PrincessMainMenu from outside. build loads the Menu scene, makes the tagged camera, four
 * runners and every UI object the menu reads, sends Start and runs ten frames; the returned menu
 * then goes to act, swipe and frames, and describe and runnerShown read the result. All state
 * passes through statics: Input.touches holds one frame's touches, Time advances by frameTime per
 * frame, and the active scene's name decides whether frames still sends Update. build must come
 * first, because loading the scene empties the object list that Camera.main searches.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part for the main menu: builds the scene as the editor would, calls Start and Update,
/// delivers touches and button clicks, and tells what a player would see.
/// </summary>
public static class MenuScene {

    /// <summary>
    /// Compared with the active scene's name: once a button loads another scene, frames sends no
    /// more Update and describe switches to its short form.
    /// </summary>
    public const string name = "Menu";
    /// <summary>
    /// Ten frames make half a second, so "wait" in act (ten frames plus the ten every action runs)
    /// is 20 × 0.05 = 1.0 s.
    /// </summary>
    public const float frameTime = 0.05f;

    public static PrincessMainMenu build()
    {
        // Loading clears the scene's object list, so this must run before any object is made;
        // every GameObject created after it joins the list that Camera.main searches.
        SceneManager.LoadScene(name);
        // Input is static, so touches left by an earlier swipe or test are cleared before Start
        // sees them.
        Input.touches = new Touch[0];

        GameObject camera = new GameObject("Main Camera");
        // The tag is how Camera.main finds this camera, and runnerShown and describe read its
        // position.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        // The AudioSource sits on the same object because SoundController.playMainBg takes it with
        // GetComponent on its own object.
        camera.AddComponent<AudioSource>();
        SoundController sound = camera.AddComponent<SoundController>();
        sound.button = clip("button");
        sound.storeOpen = clip("storeOpen");
        sound.success = clip("success");
        sound.fail = clip("fail");
        sound.mainBg = clip("mainBg");

        GameObject menuObject = new GameObject("MainMenu");
        PrincessMainMenu menu = menuObject.AddComponent<PrincessMainMenu>();
        // runners and targetCamPositions are parallel arrays of four; runnerShown maps the camera
        // back to an index through targetCamPositions.
        menu.runners = new GameObject[4];
        menu.targetCamPositions = new Vector3[4];
        for (int i = 0; i < 4; i++)
        {
            menu.runners[i] = new GameObject("runner" + i);
            // Runner i stands at x = 3i and its camera target is 2 up and 6 behind it; for
            // example, runner 2 is at (6, 0, 0) with its target at (6, 2, -6).
            menu.runners[i].transform.position = new Vector3(3 * i, 0, 0);
            // describe reads the shown runner's animation state from this Animator.
            menu.runners[i].AddComponent<Animator>();
            menu.targetCamPositions[i] = new Vector3(3 * i, 2, -6);
        }
        menu.runnerLeft = new GameObject("runnerLeft");
        menu.runnerRight = new GameObject("runnerRight");
        menu.mainMenu = new GameObject("mainMenu");
        menu.coinText = text("coinText");
        menu.store = new GameObject("store");
        menu.storeTotalCoinText = text("storeTotalCoinText");
        menu.storeMagnetTimeText = text("storeMagnetTimeText");
        menu.storeMagnetCoinText = text("storeMagnetCoinText");
        menu.storeInvincibleTimeText = text("storeInvincibleTimeText");
        menu.storeInvincibleCoinText = text("storeInvincibleCoinText");
        // Four lamps per power-up, named magnetLevel1 to magnetLevel4 (array index 0 is
        // magnetLevel1), all active when made.
        menu.magnetLevels = lamps("magnetLevel");
        menu.invincibleLevels = lamps("invincibleLevel");
        menu.moreCoin = new GameObject("moreCoin");
        menu.run = new GameObject("run");
        menu.buy = new GameObject("buy");
        menu.price = new GameObject("price");
        menu.priceText = text("priceText");

        // Start is sent only after every field above is set, as a scene loaded by the editor would
        // have them, and the ten frames after it are half a second of Update.
        menuObject.SendMessage("Start");
        frames(menu, 10);
        return menu;
    }

    private static AudioClip clip(string clipName)
    {
        return new AudioClip { name = clipName };
    }

    private static Text text(string objectName)
    {
        // Each Text gets its own GameObject; its text stays null until the menu sets it.
        return new GameObject(objectName).AddComponent<Text>();
    }

    private static Image[] lamps(string objectName)
    {
        return Enumerable.Range(1, 4).Select(i => new GameObject(objectName + i).AddComponent<Image>()).ToArray();
    }

    /// <summary>
    /// Runs frames of Update while the menu's scene is loaded.
    /// </summary>
    public static void frames(PrincessMainMenu menu, int count)
    {
        // The scene check runs before each frame, so after a button such as Play loads the Run
        // scene, the remaining frames send nothing.
        for (int i = 0; i < count && SceneManager.GetActiveScene().name == name; i++)
        {
            Time.deltaTime = frameTime;
            // Time.time is static and build does not reset it, so it keeps growing across builds
            // in one process.
            Time.time += frameTime;
            menu.gameObject.SendMessage("Update");
        }
    }

    /// <summary>
    /// One touch dragged dx across the screen: Began, Moved halfway, Moved, Ended.
    /// </summary>
    public static void swipe(PrincessMainMenu menu, float dx)
    {
        // For dx = -100 the touch goes through x = 400, 350, 300, 300 at y = 300; Ended is
        // reported where the last Moved was.
        float[] xs = { 0, dx / 2, dx, dx };
        TouchPhase[] phases = { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Moved, TouchPhase.Ended };
        for (int i = 0; i < xs.Length; i++)
        {
            // Each phase gets its own frame, so Update sees Began, two Moved and Ended in that
            // order, one touch at a time.
            Input.touches = new[] { new Touch { phase = phases[i], position = new Vector2(400 + xs[i], 300) } };
            frames(menu, 1);
        }
        // Cleared so that frames after the swipe see no touch.
        Input.touches = new Touch[0];
    }

    /// <summary>
    /// swipe-left, swipe-right, wait (one second), reset (the store's levels and coins), or a
    /// button's name; then frames.
    /// </summary>
    public static void act(PrincessMainMenu menu, string action)
    {
        switch (action)
        {
            case "swipe-left":
                // Per the tests, a left swipe from runner 0 shows runner 1, and a right swipe goes
                // back.
                swipe(menu, -100);
                break;
            case "swipe-right":
                swipe(menu, 100);
                break;
            case "wait":
                frames(menu, 10);
                break;
            case "reset":
                PowerupController.reset();
                break;
            default:
                // Any other word is passed unchecked as a button name; the tests use "Store",
                // "runner-right", "runner-buy" and "Play".
                menu.onButtonClick(action);
                break;
        }
        // Every action, wait included, is followed by half a second of Update before the caller
        // looks.
        frames(menu, 10);
    }

    /// <summary>
    /// The runner in front of the camera.
    /// </summary>
    public static int runnerShown(PrincessMainMenu menu)
    {
        // Needs the tagged camera from build; without it Camera.main is null and this throws.
        Vector3 camera = Camera.main.transform.position;
        // The nearest target wins, and OrderBy is stable, so a tie goes to the lower index; a
        // camera at (4, 2, -6) is 1 from target 1 and 2 from target 2, giving runner 1.
        return Enumerable.Range(0, 4).OrderBy(i => Vector3.Distance(camera, menu.targetCamPositions[i])).First();
    }

    public static string describe(PrincessMainMenu menu)
    {
        string scene = SceneManager.GetActiveScene().name;
        // After another scene has loaded, the object list has been cleared and Camera.main would
        // be null, so only the scene name and the static runner index are told.
        if (scene != name)
        {
            return "scene " + scene + ", runner " + PrincessMainMenu.globalRunnerIndex;
        }
        int shown = runnerShown(menu);
        string line = "runner " + shown + " | camera " + Camera.main.transform.position
            + " | arrows " + (menu.runnerLeft.activeSelf ? "<" : "-") + (menu.runnerRight.activeSelf ? ">" : "-");
        if (menu.mainMenu.activeSelf)
        {
            line += " | coins " + menu.coinText.text + " | " + (menu.run.activeSelf ? "Run" : "Buy " + menu.priceText.text);
        }
        if (menu.store.activeSelf)
        {
            line += " | store: coins " + menu.storeTotalCoinText.text
                + ", magnet " + menu.storeMagnetTimeText.text + " s for " + menu.storeMagnetCoinText.text + " " + lit(menu.magnetLevels)
                + ", shield " + menu.storeInvincibleTimeText.text + " s for " + menu.storeInvincibleCoinText.text + " " + lit(menu.invincibleLevels);
        }
        if (menu.moreCoin.activeSelf)
        {
            line += " | more coins?";
        }
        // Only the shown runner's animation is told, and any state but Idle is named Show1 if it
        // is Show1, else Show2.
        AnimatorStateInfo state = menu.runners[shown].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
        if (!state.IsName("Idle"))
        {
            line += " | animation " + (state.IsName("Show1") ? "Show1" : "Show2");
        }
        return line;
    }

    private static string lit(Image[] levels)
    {
        // For example, with only the first lamp active this gives "[#...]".
        return "[" + string.Concat(levels.Select(l => l.gameObject.activeSelf ? "#" : ".")) + "]";
    }
}
