// The start: the engine's part. Builds the first scene, runs the player loop, and strikes the
// falling blocks as the physics engine would, printing what the game shows.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        int waves = args.Length > 0 ? int.Parse(args[0]) : 3;
        Console.WriteLine("Server: " + Const.URL_BASE);
        SceneBuilder.StartGame();
        var game = GameManager.Instance;
        var auto = AutoManager.Instance;
        Console.WriteLine("Auto play on " + auto.mapTitle.text + ", reward " + auto.rewardText.text + " coin, " + auto.expRewardText.text + " exp");

        for (int wave = 1; wave <= waves; wave++)
        {
            if (!EngineHost.RunUntil(() => auto.boxCount > 0, 10f)) return Fail("no wave fell");
            EngineHost.Run(0.5f);
            Console.WriteLine("Wave " + wave + ": " + auto.boxCount + " blocks fall");
            long coin = game.Coin;
            // The hero strikes every live block ten times a second until the wave is broken.
            if (!EngineHost.RunUntil(() => { if (Time.frameCount % 5 == 0) SceneBuilder.HitAll(40); return auto.boxCount == 0; }, 120f))
                return Fail("the wave was not broken");
            if (!EngineHost.RunUntil(() => game.Coin > coin, 5f)) return Fail("the clear was not saved");
            Console.WriteLine("Clear! Coin " + game.Coin + " (+" + (game.Coin - coin) + "), Exp " + game.Exp + ", Level " + game.Level);
        }
        EngineHost.Run(1f);
        Console.WriteLine("Next wave: " + auto.boxCount + " blocks. Done after " + waves + " waves.");
        return EngineHost.Errors.Count == 0 ? 0 : Fail(EngineHost.Errors.Count + " errors");
    }

    static int Fail(string why)
    {
        Console.WriteLine("Stopped: " + why);
        return 1;
    }
}
