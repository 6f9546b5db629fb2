using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game anew, as the example does, against the server stand-in running in
/// this process on a free loopback port.
/// </summary>
public abstract class GameTest
{
    protected static GameServer.Server server;

    protected GameTest()
    {
        if (server == null)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = GameServer.Server.Start(port);
        }
        Const.URL_BASE = server.Url;
        NewDevice();
        SceneBuilder.StartGame();
        EngineHost.Step(0.02f);
    }

    /// <summary>
    /// A new device: its own DEVICE_ID, so its own TOKEN and player, and no saved preferences.
    /// </summary>
    protected static void NewDevice()
    {
        Environment.SetEnvironmentVariable("DEVICE_ID", Guid.NewGuid().ToString());
        PlayerPrefs.DeleteAll();
    }

    protected static GameManager Game { get { return GameManager.Instance; } }

    /// <summary>
    /// The fields this player last posted, as the server stand-in keeps them.
    /// </summary>
    protected static System.Collections.Generic.Dictionary<string, string> Saved()
    {
        return server.Saved(Game.Token);
    }

    /// <summary>
    /// Runs frames until the condition holds, failing the test after the given game seconds.
    /// </summary>
    protected static void RunUntil(Func<bool> cond, float seconds = 10f)
    {
        Assert.True(EngineHost.RunUntil(cond, seconds), "condition not reached in " + seconds + " s");
    }
}
