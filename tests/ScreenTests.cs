/*
 * Checks scene-level behaviour: music and voice reactions to dispatched events, level exits, intro
 * and menu screens, the rate-us prompt with its connection check, analytics hooks, Graph result
 * parsing and a timed activator. Scenes are loaded through World.Load, and events are sent through
 * EventDispatcher.Instance. Results are read from AudioSource state, Time.timeScale, the active
 * scene name and the log through Count. Net routes web requests through a local listener, and
 * answer controls when that listener replies.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using TimedObjectActivator = UnityStandardAssets.Utility.TimedObjectActivator;

public class ScreenTests : World
{
    static EventDispatcher Events => EventDispatcher.Instance;
    static string Scene => SceneManager.GetActiveScene().name;
    int Count(string text) => Log.ToString().Split(text).Length - 1;
    /// <summary>
    /// Places the character at x = 0 and height 1, at the given z.
    /// </summary>
    static void At(float z) => GameObject.Find("Character").transform.position = new Vector3(0, 1, z);

    /// <summary>
    /// Until it is set, the online listener holds its reply for up to 3 s, so a test can simulate a
    /// slow answer.
    /// </summary>
    readonly ManualResetEventSlim answer = new ManualResetEventSlim();

    // The connection check runs on a worker thread; this waits for its log line.
    void Checked(int times) { for (int i = 0; i < 300 && Count("Connection") < times; i++) Thread.Sleep(10); }

    void Net(bool online, Action test)
    {
        // Port 0 makes the system pick a free port, which the proxy address then uses.
        var proxy = new TcpListener(IPAddress.Loopback, 0);
        proxy.Start();
        var old = WebRequest.DefaultWebProxy;
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)proxy.LocalEndpoint).Port);
        // When online, a pool thread accepts clients in an endless loop. For each one it reads the
        // request once, waits for answer, and returns a 200 response with a two-byte body. When
        // offline, the listener is stopped, so every request fails.
        if (online) Task.Run(() => { for (;;) using (var client = proxy.AcceptTcpClient()) { var stream = client.GetStream(); stream.Read(new byte[9999]); answer.Wait(3000); stream.Write("HTTP/1.1 200 OK\r\nContent-Length: 2\r\n\r\nok"u8); } });
        else proxy.Stop();
        // The finally block restores the default proxy even if an assertion fails. Stopping the
        // listener makes a pending AcceptTcpClient throw, which ends the accept loop.
        try { test(); } finally { WebRequest.DefaultWebProxy = old; proxy.Stop(); }
    }

    // Zone play/pause/resume, deaf during a chase, chase music on spot, off on loss or catch.
    [Fact]
    public void Music()
    {
        Load("Location1");
        var bg = Find<AudioSource>("BackgroundMusic");
        var chase = Find<AudioSource>("ChaseMusic");
        Assert.True(bg.isPlaying);
        At(-10); Host.Frame();
        // The z = -10 position pauses the background music, and returning to 0 resumes it.
        Assert.False(bg.isPlaying);
        At(0); Host.Frame();
        Assert.True(bg.isPlaying);
        Events.Dispatch("spotted_by_neighbor");
        Assert.True(chase.isPlaying && !bg.isPlaying);
        // During a chase, a zone change does not resume the music, so the resume count stays at 1.
        At(-10); Host.Frame(); At(0); Host.Frame();
        Assert.Equal(1, Count("BackgroundMusic resumes"));
        // Losing the player stops the chase music and resumes the background.
        Events.Dispatch("lost_player"); Host.Frame();
        Assert.False(chase.isPlaying);
        Assert.Equal(2, Count("BackgroundMusic resumes"));
        Events.Dispatch("spotted_by_neighbor"); Events.Dispatch("player_catched");
        Assert.False(chase.isPlaying);
    }

    [Fact]
    public void NeighbourVoice()
    {
        Load("Location1");
        var voice = Find<AudioSource>("Neighbour");
        // Dispatches the event, requires the voice to be playing, and returns the name of the clip
        // it chose.
        string Say(string evt) { Events.Dispatch(evt); Assert.True(voice.isPlaying); return voice.clip.name; }
        Assert.Equal("spotted line", Say("spotted_by_neighbor"));
        Assert.Equal("laugh", Say("player_catched"));
        // The stop sound may be either of two clips.
        Assert.Contains(Say("neighbor_stop_sound"), new[] { "hum", "cough" });
    }

    // Another object in the exit does nothing; the player loads the next scene.
    [Fact]
    public void LevelExits()
    {
        void Exit(string from, float z, string to)
        {
            Load(from);
            // The stone sits in the exit, and the scene must not change because of it.
            Scenes.Box(Scenes.Object("Stone", new Vector3(0, 0, z)), Vector3.one);
            Host.Run(0.1f);
            Assert.Equal(from, Scene);
            At(z); Host.Run(0.1f);
            Assert.Equal(to, Scene);
        }
        Exit("Location1", 30, "pre Location2");
        Exit("Location2", 10, "End");
    }

    // Ads, then a tap or the 8 s timer loads the next scene once.
    [Fact]
    public void IntroScreens()
    {
        // The session object alone starts the intro; the log must show the initialisation line
        // directly before the interstitial.
        Host.Build(() => Scenes.Object("S").AddComponent<StartSession>());
        Host.Run(0.6f);
        Assert.Contains("initialized 3\nAppodeal: interstitial shown", Log.ToString());
        // The tap and the timer would both load the menu, so a count of 1 shows the load happens
        // once.
        Host.Tap(1, 1); Host.Run(9);
        Assert.Equal(1, Count("\"Menu\" loaded"));
        // The next scene waits until the 8 s timer runs out.
        Load("pre Location2"); Host.Run(7.9f);
        Assert.Equal("pre Location2", Scene);
        Host.Run(9);
        Assert.Equal(1, Count("\"Location2\" loaded"));
    }

    [Fact]
    public void Menu()
    {
        Load("Menu");
        var menu = Find<MenuController>("Menu");
        var button = Find<Button>("SoundButton");
        var image = Find<Image>("SoundButton");
        // Each click toggles the listener volume between 0 and 1 and swaps the button sprite.
        menu.OnSoundClick(button);
        Assert.Equal((0f, "sound off"), (AudioListener.volume, image.sprite.name));
        menu.OnSoundClick(button);
        Assert.Equal((1f, "sound on"), (AudioListener.volume, image.sprite.name));
        // The new game loads Location1 by the next frame.
        menu.NewGame(2); Host.Frame();
        Assert.Equal("Location1", Scene);
    }

    // Start does not wait for a slow answer; one instance across scenes; pause at 20 s; No asks again
    // 20 s later; Yes opens and is remembered.
    [Fact]
    public void RateUsPrompt() => Net(true, () =>
    {
        Load("Start");
        // The reply is still held back, so no connection line has been logged.
        Assert.Equal(0, Count("Connection"));
        answer.Set(); Checked(1);
        // Reloading Start after 9 s does not run the check again, which leaves one Connection
        // Found line.
        Host.Run(9); Load("Start");
        Assert.Equal(1, Count("Connection Found"));
        Host.Run(10);
        Assert.Equal(1f, Time.timeScale);
        // The pause falls at 20 s of play (9 + 10 + 1).
        Host.Run(1);
        Assert.Equal(0f, Time.timeScale);
        // This tap is No, and the prompt returns 20 s later, within the following 19 + 1.5 s.
        Host.Tap(640, 430); Host.Run(19);
        Assert.Equal(1f, Time.timeScale);
        Host.Run(1.5f);
        Assert.Equal(0f, Time.timeScale);
        // This tap is Yes: it opens the store page and resumes time.
        Host.Tap(640, 350); Host.Frame();
        Assert.Contains("open URL market://details?id=com.example.stealth", Log.ToString());
        Assert.Equal(1f, Time.timeScale);
        // After a host reset the same PlayerPrefs.Folder is still set, so the remembered Yes
        // prevents any pause over 21 s.
        Host.Reset(); Scenes.Register(); Load("Start"); Checked(2); Host.Run(21);
        Assert.Equal(1f, Time.timeScale);
    });

    [Fact]
    public void RateUsOffline() => Net(false, () =>
    {
        // With the listener stopped, the check fails and no prompt pauses the game.
        Load("Start"); Checked(1); Host.Run(21);
        Assert.Contains("Connection Not Found", Log.ToString());
        Assert.Equal(1f, Time.timeScale);
    });

    [Fact]
    public void GameFinish()
    {
        Load("End");
        Assert.Contains("Flurry: Game - Finish", Log.ToString());
    }

    // Not initialised: the loader publishes the SDK next frame, then ActivateApp; initialised: at once.
    [Fact]
    public void FacebookActivation()
    {
        // Clearing the SDK's private static field with reflection makes the SDK look
        // uninitialised.
        typeof(FB).GetField("facebook", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        void AddAnalytics() => Host.Build(() => Scenes.Object("F").AddComponent<facebook_analytics>());
        AddAnalytics();
        // The loader completes on the next frame, so ActivateApp has not run yet.
        Assert.Equal(0, Count("ActivateApp"));
        Host.Frame();
        Assert.True(FB.IsInitialized);
        Assert.Equal(1, Count("ActivateApp"));
        // Once the SDK is initialised, a new component activates at once, within the same build.
        AddAnalytics();
        Assert.Equal(2, Count("ActivateApp"));
        Assert.Equal(1, Count("stand-in SDK"));
    }

    [Fact]
    public void GraphReply()
    {
        GraphResult Reply(string json)
        {
            // The JSON is written to a temporary file and read back through a file URL. A null
            // argument deletes the file first, so the request fails.
            var path = Path.GetTempFileName();
            if (json == null) File.Delete(path); else File.WriteAllText(path, json);
            var result = new GraphResult(new WWW("file://" + path));
            File.Delete(path);
            return result;
        }
        var reply = Reply("{\"id\":7}");
        // A JSON number is parsed as a long.
        Assert.Equal(7L, reply.ResultDictionary["id"]);
        Assert.NotNull(reply.Texture);
        reply = Reply("[1,2]");
        Assert.Equal(2, reply.ResultList.Count);
        // A top-level array fills ResultList and leaves ResultDictionary null.
        Assert.Null(reply.ResultDictionary);
        reply = Reply(null);
        Assert.NotNull(reply.Error);
        Assert.Null(reply.Texture);
    }

    [Fact]
    public void TimedActivator()
    {
        // Loading End first means the reload below reloads End, so its load count becomes 2.
        Load("End");
        GameObject shown = null, hidden = null, removed = null;
        TimedObjectActivator.Entry Entry(GameObject target, TimedObjectActivator.Action action, float delay) => new TimedObjectActivator.Entry { target = target, action = action, delay = delay };
        Host.Build(() =>
        {
            shown = Scenes.Object("A");
            shown.SetActive(false);
            hidden = Scenes.Object("B");
            removed = Scenes.Object("C");
            Scenes.Object("T").AddComponent<TimedObjectActivator>().entries.entries = new[] { Entry(shown, TimedObjectActivator.Action.Activate, 1), Entry(hidden, TimedObjectActivator.Action.Deactivate, 1), Entry(removed, TimedObjectActivator.Action.Destroy, 1), Entry(null, TimedObjectActivator.Action.ReloadLevel, 2) };
        });
        // The changes, at 1 s, have not happened at 0.9 s.
        Host.Run(0.9f);
        Assert.True(!shown.activeSelf && hidden.activeSelf && removed);
        Host.Run(0.2f);
        // After Destroy, the Unity object compares as null, so !removed holds.
        Assert.True(shown.activeSelf && !hidden.activeSelf && !removed);
        Host.Run(1);
        Assert.Equal(2, Count("\"End\" loaded"));
    }
}
