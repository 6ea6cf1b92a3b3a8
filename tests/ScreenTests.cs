using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using T = UnityStandardAssets.Utility.TimedObjectActivator;

public class ScreenTests : World
{
    static EventDispatcher D => EventDispatcher.Instance;
    static string Scene => SceneManager.GetActiveScene().name;
    int Count(string s) => Log.ToString().Split(s).Length - 1;
    static void At(float z) => GameObject.Find("Character").transform.position = new Vector3(0, 1, z);

    static void Net(bool on, Action a)
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        var old = WebRequest.DefaultWebProxy;
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)l.LocalEndpoint).Port);
        if (on) Task.Run(() => { for (;;) using (var c = l.AcceptTcpClient()) { var s = c.GetStream(); s.Read(new byte[9999]); s.Write("HTTP/1.1 200 OK\r\nContent-Length: 2\r\n\r\nok"u8); } });
        else l.Stop();
        try { a(); } finally { WebRequest.DefaultWebProxy = old; l.Stop(); }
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
        Assert.False(bg.isPlaying);
        At(0); Host.Frame();
        Assert.True(bg.isPlaying);
        D.Dispatch("spotted_by_neighbor");
        Assert.True(chase.isPlaying && !bg.isPlaying);
        At(-10); Host.Frame(); At(0); Host.Frame();
        Assert.Equal(1, Count("BackgroundMusic resumes"));
        D.Dispatch("lost_player"); Host.Frame();
        Assert.False(chase.isPlaying);
        Assert.Equal(2, Count("BackgroundMusic resumes"));
        D.Dispatch("spotted_by_neighbor"); D.Dispatch("player_catched");
        Assert.False(chase.isPlaying);
    }

    [Fact]
    public void NeighbourVoice()
    {
        Load("Location1");
        var s = Find<AudioSource>("Neighbour");
        string Say(string e) { D.Dispatch(e); Assert.True(s.isPlaying); return s.clip.name; }
        Assert.Equal("spotted line", Say("spotted_by_neighbor"));
        Assert.Equal("laugh", Say("player_catched"));
        Assert.Contains(Say("neighbor_stop_sound"), new[] { "hum", "cough" });
    }

    // Another object in the exit does nothing; the player loads the next scene.
    [Fact]
    public void LevelExits()
    {
        void Exit(string from, float z, string to)
        {
            Load(from);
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
        Host.Build(() => Scenes.Object("S").AddComponent<StartSession>());
        Host.Run(0.6f);
        Assert.Contains("initialized 3\nAppodeal: interstitial shown", Log.ToString());
        Host.Tap(1, 1); Host.Run(9);
        Assert.Equal(1, Count("\"Menu\" loaded"));
        Load("pre Location2"); Host.Run(7.9f);
        Assert.Equal("pre Location2", Scene);
        Host.Run(9);
        Assert.Equal(1, Count("\"Location2\" loaded"));
    }

    [Fact]
    public void Menu()
    {
        Load("Menu");
        var m = Find<MenuController>("Menu");
        var b = Find<Button>("SoundButton");
        var i = Find<Image>("SoundButton");
        m.OnSoundClick(b);
        Assert.Equal((0f, "sound off"), (AudioListener.volume, i.sprite.name));
        m.OnSoundClick(b);
        Assert.Equal((1f, "sound on"), (AudioListener.volume, i.sprite.name));
        m.NewGame(2); Host.Frame();
        Assert.Equal("Location1", Scene);
    }

    // One instance across scenes; pause at 20 s; No asks again 20 s later; Yes opens and is remembered.
    [Fact]
    public void RateUsPrompt() => Net(true, () =>
    {
        Load("Start"); Host.Run(9); Load("Start");
        Assert.Equal(1, Count("Connection Found"));
        Host.Run(10);
        Assert.Equal(1f, Time.timeScale);
        Host.Run(1);
        Assert.Equal(0f, Time.timeScale);
        Host.Tap(640, 430); Host.Run(19);
        Assert.Equal(1f, Time.timeScale);
        Host.Run(1.5f);
        Assert.Equal(0f, Time.timeScale);
        Host.Tap(640, 350); Host.Frame();
        Assert.Contains("open URL market://details?id=com.example.stealth", Log.ToString());
        Assert.Equal(1f, Time.timeScale);
        Host.Reset(); Scenes.Register(); Load("Start"); Host.Run(21);
        Assert.Equal(1f, Time.timeScale);
    });

    [Fact]
    public void RateUsOffline() => Net(false, () =>
    {
        Load("Start"); Host.Run(21);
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
        typeof(FB).GetField("facebook", (System.Reflection.BindingFlags)40).SetValue(null, null);
        void Fb() => Host.Build(() => Scenes.Object("F").AddComponent<facebook_analytics>());
        Fb();
        Assert.Equal(0, Count("ActivateApp"));
        Host.Frame();
        Assert.True(FB.IsInitialized);
        Assert.Equal(1, Count("ActivateApp"));
        Fb();
        Assert.Equal(2, Count("ActivateApp"));
        Assert.Equal(1, Count("stand-in SDK"));
    }

    [Fact]
    public void GraphReply()
    {
        GraphResult G(string json)
        {
            var p = Path.GetTempFileName();
            if (json == null) File.Delete(p); else File.WriteAllText(p, json);
            var r = new GraphResult(new WWW("file://" + p));
            File.Delete(p);
            return r;
        }
        var g = G("{\"id\":7}");
        Assert.Equal(7L, g.ResultDictionary["id"]);
        Assert.NotNull(g.Texture);
        g = G("[1,2]");
        Assert.Equal(2, g.ResultList.Count);
        Assert.Null(g.ResultDictionary);
        g = G(null);
        Assert.NotNull(g.Error);
        Assert.Null(g.Texture);
    }

    [Fact]
    public void TimedActivator()
    {
        Load("End");
        GameObject a = null, b = null, c = null;
        T.Entry E(GameObject g, int x, float d) => new T.Entry { target = g, action = (T.Action)x, delay = d };
        Host.Build(() =>
        {
            a = Scenes.Object("A");
            a.SetActive(false);
            b = Scenes.Object("B");
            c = Scenes.Object("C");
            Scenes.Object("T").AddComponent<T>().entries.entries = new[] { E(a, 0, 1), E(b, 1, 1), E(c, 2, 1), E(null, 3, 2) };
        });
        Host.Run(0.9f);
        Assert.True(!a.activeSelf && b.activeSelf && c);
        Host.Run(0.2f);
        Assert.True(a.activeSelf && !b.activeSelf && !c);
        Host.Run(1);
        Assert.Equal(2, Count("\"End\" loaded"));
    }
}
