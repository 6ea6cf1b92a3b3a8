using System;
using UnityEngine;
using UnityEngine.AI;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;
using static Scenes;

public class NeighbourTests : World
{
    NeighbourMovementsController n;
    GameObject p;
    NavMeshAgent A => n.GetComponent<NavMeshAgent>();
    Animator M => n.GetComponent<Animator>();
    int C(string s) => Log.ToString().Split(s).Length - 1;
    static Vector3 V(float x, float z, float y = 0) => new Vector3(x, y, z);
    static void Near(Vector3 a, Vector3 b) => Assert.Equal(0, Vector3.Distance(a, b), 2);
    void W(Vector3 pp, float nz, Action more, params float[] w) => Host.Build(() =>
    {
        p = Player(pp);
        n = Neighbour(V(0, nz), Array.ConvertAll(w, z => V(0, z)));
        more?.Invoke();
    });

    [Fact]
    public void Patrol()
    {
        W(V(50, 0, 1), 0, null, 10, -10);
        Host.Run(0.1f);
        float z = A.destination.z;
        Assert.Equal(10, Math.Abs(z));
        Assert.True(M.GetFloat("Speed") > 0);
        Assert.Equal(Math.Abs(A.velocity.z), M.GetFloat("Speed"));
        Host.Run(5.5f);
        Assert.Equal(-z, A.destination.z);
    }

    [Fact]
    public void SpotAndChase()
    {
        W(V(0, 9, 1), 0, null, -10);
        Host.Run(0.5f);
        Assert.Equal(1, C("spotted_by_neighbor"));
        Assert.True(M.GetBool("Running"));
        Assert.Equal(5, A.speed);
        Assert.Equal(9, A.destination.z);
        p.transform.position = V(0, -40, 1);
        Host.Run(1.5f);
        Assert.Equal(1, C("lost_player"));
        Assert.False(M.GetBool("Running"));
        Assert.Equal(2, A.speed);
        Assert.Equal(-10, A.destination.z);
    }

    [Fact]
    public void Catch()
    {
        W(V(0, 3, 1), 0, null, -10);
        Host.Run(2);
        Assert.Equal(1, C("player_catched"));
        Assert.Equal(0, A.velocity.magnitude);
        Assert.False(p.GetComponent<CharacterController>().enabled);
        Assert.False(p.GetComponent<FirstPersonController>().enabled);
        var d = n.transform.position - p.transform.position;
        d.y = 0;
        Assert.Equal(4, d.magnitude, 2);
        Near(d.normalized, p.transform.forward);
        Near(d.normalized * -1, n.transform.forward);
    }

    // Catch in Location1: fade in, after 0.1 s reload (or not), reports cleared, timeScale 1, fade out.
    void Caught(bool restart)
    {
        Load("Location1");
        LevelManager.Instance.restartOnDead = restart;
        var r = IngameReport.Instance;
        var c = GameObject.Find("Character").transform;
        r.startCheckPoint = c;
        r.startObjects = new GameObject[0];
        Time.timeScale = 0.5f;
        c.position = GameObject.Find("Neighbour").transform.position;
        Host.Frame();
        Assert.Equal(1, C("start_fade_in"));
        Assert.Equal(0, C("start_fade_out"));
        Host.Run(0.5f);
        Assert.Equal(1, C("start_fade_out"));
        Assert.Null(r.startCheckPoint);
        Assert.Null(r.startObjects);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(restart ? 2 : 1, C("\"Location1\" loaded"));
    }

    [Fact]
    public void RestartAfterCatch() => Caught(true);

    [Fact]
    public void NoRestartWhenOff() => Caught(false);

    [Fact]
    public void Fade()
    {
        UnityEngine.UI.Image i = null;
        Host.Build(() => { var f = Object("Fade"); f.AddComponent<Fade>().Image = i = f.AddComponent<UnityEngine.UI.Image>(); });
        Host.Frame();
        foreach (var (e, end) in new[] { ("in", 0f), ("out", 1f) })
        {
            EventDispatcher.Instance.Dispatch("start_fade_" + e);
            Host.Run(0.5f);
            Assert.InRange(i.color.a, 0.4f, 0.6f);
            Host.Run(0.6f);
            Assert.Equal(end, i.color.a, 0.1f);
        }
    }

    // The neighbour walks into a trigger, stands still, then walks on.
    void Halts(float nz, Action more)
    {
        W(V(50, 0, 1), nz, more, 10);
        Host.Run(0.5f);
        var z = n.transform.position.z;
        Host.Run(0.6f);
        Assert.Equal(z, n.transform.position.z);
        Host.Run(0.5f);
        Assert.True(A.velocity.z > 0);
    }

    [Fact]
    public void NeighbourOpensDoors()
    {
        LockedDoor d = null;
        Halts(-2.5f, () => { d = Door(Vector3.zero, 1); d.Locked = false; });
        Assert.True(d.open);
        Assert.Equal(90, d.Hinge.localEulerAngles.y, 1);
    }

    [Fact]
    public void PointsOfInterest()
    {
        Halts(-1.5f, () => Box(Object("POI"), Vector3.one, true).gameObject.AddComponent<AIPointOfInterest>().time = 1);
        Assert.Equal(1, C("neighbor_stop_sound"));
    }

    // Locked door, open door, non-Neighbour at a door and at a point of interest: nothing.
    [Fact]
    public void TriggersIgnore()
    {
        LockedDoor d = null;
        W(V(50, 0, 1), -10, () => { d = Door(Vector3.zero, 1); Box(Object("POI", V(20, 0)), Vector3.one, true).gameObject.AddComponent<AIPointOfInterest>(); }, -20);
        n.enabled = false;
        void At(GameObject g, float x, float z = 0) { g.transform.position = V(x, z); Host.Frame(); }
        At(n.gameObject, 0);
        Assert.False(d.open);
        At(n.gameObject, 0, -10);
        d.Locked = false;
        d.open = true;
        At(n.gameObject, 0);
        Assert.True(d.open);
        d.open = false;
        At(n.gameObject, 0, -10);
        At(p, 0);
        At(p, 20);
        Assert.False(d.open);
        Assert.Equal(0, C("neighbor_stop_sound"));
    }

    [Fact]
    public void LockedWaypointNeverPicked()
    {
        W(V(50, 0, 1), 0, () => Door(V(0, 5), 1), 10, 0);
        Host.Run(1);
        Assert.Equal(0, A.destination.z);
    }

    // Behind a locked door: no chase; the way blocked during a chase: "lost_player".
    [Fact]
    public void UnreachablePlayer()
    {
        LockedDoor d = null;
        W(V(0, 0, 1), -8, () => d = Door(V(0, -4), 1), -15);
        Host.Run(0.3f);
        Assert.Equal(0, C("spotted_by_neighbor"));
        d.Unlock();
        Host.Frame();
        Assert.Equal(1, C("spotted_by_neighbor"));
        d.Lock();
        Host.Run(0.2f);
        Assert.Equal(1, C("lost_player"));
        Assert.False(M.GetBool("Running"));
    }

    [Fact]
    public void Wardrobe()
    {
        Wardrobe w = null;
        W(V(0, 6, 1), 0, () =>
        {
            w = Object("Wardrobe").AddComponent<Wardrobe>();
            w.InsidePlace = Object("In", V(3, 6, 1)).transform;
            w.OutsidePlace = Object("Out", V(0, 8, 1)).transform;
        }, -10);
        Host.Frame();
        Box(Object("Wall", V(0, 3)), V(9, 1, 9));
        w.Use();
        Host.Run(1.1f);
        Assert.Contains("wordrobe\nevent lost_player", Log.ToString());
        Near(V(3, 6, 1), p.transform.position);
        EventDispatcher.Instance.Dispatch("player_catched");
        w.Use();
        Host.Run(1.1f);
        Assert.Equal(2, C("neighbor_in_wordrobe"));
        w.Use();
        Host.Run(1.1f);
        Near(V(0, 8, 1), p.transform.position);
    }
}
