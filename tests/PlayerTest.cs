using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Linq;
using System.Text.Json.Nodes;
using Stubs;
using UnityEngine;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh start of the player as the host builds it, with its own data folder, and the panel
/// replacement in this process; the portals' names reach it through the proxy setting.
/// </summary>
public abstract class PlayerTest : IDisposable
{
    protected readonly string Data = Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N"));
    protected PanelServer Panel;
    protected readonly StringWriter Output = new StringWriter();

    public static string Catalog
    {
        get
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Player.slnx"))) dir = Path.GetDirectoryName(dir);
            return Path.Combine(dir, "stubs", "PanelServer", "catalog.json");
        }
    }

    protected PlayerTest()
    {
        Serve(Catalog);
        Start();
    }

    void Serve(string catalog)
    {
        Panel = new PanelServer(catalog, 0);
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + Panel.Port);
    }

    /// <summary>Serves a changed copy of the example catalog from now on.</summary>
    protected void Serve(Action<JsonNode> change)
    {
        JsonNode catalog = JsonNode.Parse(File.ReadAllText(Catalog));
        change(catalog);
        File.WriteAllText(Path.Combine(Data, "catalog.json"), catalog.ToJsonString());
        Panel.Dispose();
        Serve(Path.Combine(Data, "catalog.json"));
    }

    /// <summary>Starts the player (again) on the same data folder.</summary>
    protected void Start()
    {
        Scene.Build(Data);
        Engine.RunUntilIdle();
    }

    protected void Do(params string[] commands)
    {
        foreach (string command in commands) Commands.Run(command, Output);
    }

    protected void Login(string user = "alice", string password = "secret")
    {
        Do("set UIController.ClientUserName_InputField " + user, "set UIController.ClientPassword_InputField " + password, "call GameController.LoginUser");
    }

    protected static string Text(string spec) { return ((Text)Scene.Field(spec)).text; }

    protected static bool Shown(string spec) { return Scene.Object(spec).activeInHierarchy; }

    protected static string[] Panels()
    {
        return Scene.Canvas.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();
    }

    /// <summary>The texts of the shown objects carrying component T, in screen order.</summary>
    protected static string[] Texts<T>()
    {
        return Engine.Roots.SelectMany(Scene.Tree).Where(g => g.activeInHierarchy && g.GetComponent<T>() != null)
            .Select(g => string.Join(" | ", Scene.Tree(g).Select(c => c.GetComponent<Text>()).Where(t => t != null && t.gameObject.activeInHierarchy).Select(t => t.text)))
            .ToArray();
    }

    protected static GameController Game { get { return (GameController)Scene.Field("GameController"); } }

    public void Dispose()
    {
        Panel.Dispose();
        Directory.Delete(Data, true);
    }
}
