using System;
using System.IO;
using UnityEngine;

// The engine host's part: registers the scenes, loads the first, then runs the player's actions from standard input.
public static class Program
{
    public static void Main(string[] args)
    {
        string scene = null;
        Host.Paced = true;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--scene": scene = args[++i]; break;
                case "--fast": Host.Paced = false; break;
                case "--data": Host.PersistentDataPath = Directory.CreateDirectory(args[++i]).FullName; break;
                case "--ads": Build.AdsUrl = args[++i]; break;
                case "--platform": Host.Platform = Enum.Parse<RuntimePlatform>(args[++i]); break;
            }
        }
        RegisterScenes();
        Host.LoadFirst(scene);
        var player = new Player();
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            player.Do(line);
        }
        if (!Host.QuitRequested)
        {
            player.Do("quit");
        }
    }

    // Build order: the code loads scenes by these names and by index (0 on restart, 2 for the menu's sound fade).
    public static void RegisterScenes()
    {
        Host.RegisterScene("Loading", Loading.Build);
        Host.RegisterScene("BlairWitchIntro", BlairWitchIntro.Build);
        Host.RegisterScene("TitleScreen", TitleScreen.Build);
        Host.RegisterScene("main2", House.Build);
        Host.RegisterScene("BlairWitchWoods", Woods.Build);
        Host.RegisterScene("BlairWitchTitleCard", BlairWitchTitleCard.Build);
        Host.RegisterScene("Credits", Credits.Build);
        Host.RegisterScene("Quarafen_Ad", QuarafenAd.Build);
        Host.RegisterScene("QuarafenPlayer", QuarafenPlayer.Build);
        Host.RegisterScene("QuarafenDemo", QuarafenDemo.Build);
    }
}
