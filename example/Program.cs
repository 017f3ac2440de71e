using System;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the host's part for one scene, from typed input.
///   menu ARG...   the main menu; each ARG is a player's action (see MenuScene.act)
///   run SECONDS   the Run scene: the runner runs a track for that long
/// </summary>
public static class Program {

    public static int Main(string[] args)
    {
        if (args.Length >= 1 && args[0] == "menu")
        {
            PrincessMainMenu menu = MenuScene.build();
            Console.WriteLine(MenuScene.describe(menu));
            for (int i = 1; i < args.Length && SceneManager.GetActiveScene().name == MenuScene.name; i++)
            {
                MenuScene.act(menu, args[i]);
                Console.WriteLine(args[i] + ": " + MenuScene.describe(menu));
            }
            return 0;
        }
        int seconds;
        if (args.Length == 2 && args[0] == "run" && int.TryParse(args[1], out seconds))
        {
            RunScene run = new RunScene();
            for (int i = 0; i < seconds / RunScene.frameTime; i++)
            {
                run.frame();
            }
            return 0;
        }
        Console.Error.WriteLine("usage: menu [swipe-left|swipe-right|wait|reset|BUTTON]... | run SECONDS");
        return 2;
    }
}
