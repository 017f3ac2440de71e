using System;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the host's part for one scene, from typed input.
///   menu ARG...   the main menu; each ARG is a player's action (see MenuScene.act)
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
        Console.Error.WriteLine("usage: menu [swipe-left|swipe-right|wait|reset|BUTTON]...");
        return 2;
    }
}
