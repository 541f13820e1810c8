using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the engine afresh on its own saved-progress file, opens the menu as the host
/// does, and acts through the host's commands. Requests go to a closed port on this machine, as
/// offline, unless a test goes Online.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly TextWriter console = Console.Out;
    private readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
    private readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
        Console.SetOut(output);
        TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        HttpClient.DefaultProxy = new WebProxy("http://localhost:" + ((IPEndPoint)closed.LocalEndpoint).Port);
        closed.Stop();
        Restart();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(prefs);
    }

    /// <summary>
    /// A new run on the same saved progress.
    /// </summary>
    protected static void Restart()
    {
        Engine.Reset(7);
        Program.Start();
    }

    protected static void Do(params string[] _commands)
    {
        foreach (string command in _commands)
            Program.Run(command);
    }

    /// <summary>
    /// What was printed since the last call.
    /// </summary>
    protected string Said()
    {
        string said = output.ToString();
        output.GetStringBuilder().Clear();
        return said;
    }

    protected static GlobalManager Saved => GlobalManager.Instance;

    protected static int Scene => SceneManager.GetActiveScene().buildIndex;

    protected static T Live<T>() where T : Component
    {
        return Engine.Objects.Select(obj => obj.GetComponent<T>()).First(found => found != null);
    }

    protected static T Field<T>(object _script, string _name)
    {
        return (T)_script.GetType().GetField(_name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(_script);
    }

    protected static string Text<T>(string _field) where T : Component
    {
        return Field<Text>(Live<T>(), _field).text;
    }

    protected static bool Shown<T>(string _field) where T : Component
    {
        object held = Field<object>(Live<T>(), _field);
        return (held as GameObject ?? ((Component)held).gameObject).activeInHierarchy;
    }

    protected static int Score => ScoreUI.Instance.GetScore();

    protected static int Multiplier => int.Parse(Text<ScoreUI>("multiplierText"));

    /// <summary>
    /// Gives saved progress the stars that unlock every level up to _level (three a level).
    /// </summary>
    protected static void EarnStarsTo(int _level)
    {
        for (int i = 0; Saved.GetTotalStars() < Saved.CalculateStarsToUnlockLevel(_level); i++)
            Saved.SetLevelStars(i, 3);
    }

    protected static void PlayLevel(int _level)
    {
        EarnStarsTo(_level);
        Do("MenuUI.Play", "wait 1", "GameModeUI.SelectCampaignMode", "wait 0.1", "LevelManager.PlayLevel " + _level);
        WaitForPlay();
    }

    protected static void PlayEndless()
    {
        EarnStarsTo(5);
        Do("MenuUI.Play", "wait 1", "GameModeUI.SelectEndlessMode");
        WaitForPlay();
    }

    protected static void PlayTime(int _seconds)
    {
        Saved.AddToTop10(999);
        Do("MenuUI.Play", "wait 1", "GameModeUI.SelectTimeMode", "GameModeUI.SelectSeconds " + _seconds);
        WaitForPlay();
    }

    /// <summary>
    /// Past the scene load, the countdown and any tips.
    /// </summary>
    protected static void WaitForPlay()
    {
        Do("wait 0.1");
        while (GameManager.Instance.GetIsCoutingdown())
            Do("wait 0.1");
    }

    protected static string Card(int _slot)
    {
        return Field<List<Image>>(GameManager.Instance, "elementsToSortUI")[_slot].sprite.name;
    }

    protected static IEnumerable<ElementType> Targets(string _side)
    {
        return Field<List<ElementType>>(GameManager.Instance, _side + "SortTypesUI").Where(target => target.gameObject.activeSelf);
    }

    private static int Index(string _sprite)
    {
        return int.Parse(_sprite.Substring(_sprite.LastIndexOf(' ') + 1));
    }

    /// <summary>
    /// The key that sorts the front card where it belongs, read off the sprites on the board, or
    /// null for the "don't touch" card.
    /// </summary>
    protected static string RightKey()
    {
        int card = Index(Card(4));
        if (card == 24)
            return null;
        return Targets("left").Any(target => card == 25 || Index(target.GetSprite().name) == card) ? "key A" : "key D";
    }

    protected static string WrongKey()
    {
        return RightKey() == "key A" ? "key D" : "key A";
    }

    /// <summary>
    /// Sorts _count cards where they belong, letting each "don't touch" card time out.
    /// </summary>
    protected static void SortRight(int _count)
    {
        for (int i = 0; i < _count; i++)
            Do(RightKey() ?? "wait " + GameManager.Instance.GetLocalMaxReactionTime(), "wait 0.02");
    }

    /// <summary>
    /// Sorts cards where they belong until _sprite is the front card.
    /// </summary>
    protected static void SortUntil(string _sprite)
    {
        for (int i = 0; i < 1000 && Card(4) != _sprite; i++)
            SortRight(1);
        Assert.Equal(_sprite, Card(4));
    }

    /// <summary>
    /// Points requests through a proxy on this machine that answers each with 200 OK.
    /// </summary>
    protected static void Online()
    {
        TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
        proxy.Start();
        Task.Run(async () => {
            while (true) {
                using (TcpClient client = await proxy.AcceptTcpClientAsync()) {
                    NetworkStream stream = client.GetStream();
                    await stream.ReadAtLeastAsync(new byte[4096], 1, false);
                    await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"));
                }
            }
        });
        HttpClient.DefaultProxy = new WebProxy("http://localhost:" + ((IPEndPoint)proxy.LocalEndpoint).Port);
    }
}
