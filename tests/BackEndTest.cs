using GameServer;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Starts the back-end stand-in on a free port of this machine, and routes the hosts the code
/// names onto it.
/// </summary>
public abstract class BackEndTest : EngineTest
{
    protected readonly Server server = new Server(Server.GetFreePort());

    protected BackEndTest()
    {
        server.Start();
        string local = "http://127.0.0.1:" + server.Port;
        UnityWebRequest.HostMap["https://game-api.example"] = local;
        UnityWebRequest.HostMap["https://payments.example"] = local;
    }

    public override void Dispose()
    {
        base.Dispose();
        server.Stop();
    }

    protected static LinkContainer Link() => Engine.LoadAsset<LinkContainer>("Link.json");
}
