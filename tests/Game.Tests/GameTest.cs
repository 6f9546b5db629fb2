using System;
using System.Collections;
using System.Reflection;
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
        PlayerPrefs.DeleteAll();
        SceneBuilder.StartGame();
        EngineHost.Step(0.02f);
    }

    protected static GameManager Game { get { return GameManager.Instance; } }

    /// <summary>
    /// A field of this player's record on the server stand-in (e.g. "banCodes", "saved").
    /// </summary>
    protected static T ServerRecord<T>(string field)
    {
        var flags = BindingFlags.NonPublic | BindingFlags.Instance;
        object member = ((IDictionary)server.GetType().GetField("byToken", flags).GetValue(server))[Game.Token];
        return (T)member.GetType().GetField(field).GetValue(member);
    }

    /// <summary>
    /// Runs frames until the condition holds, failing the test after the given game seconds.
    /// </summary>
    protected static void RunUntil(Func<bool> cond, float seconds = 10f)
    {
        Assert.True(EngineHost.RunUntil(cond, seconds), "condition not reached in " + seconds + " s");
    }
}
