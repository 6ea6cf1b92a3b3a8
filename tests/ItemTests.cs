using UnityEngine;
using Xunit;

public class ItemTests : World
{
    static Vector3 F = new Vector3(0, 1.7f, 3);
    Transform C;
    TakeSensor T => C.GetComponent<TakeSensor>();
    string L => Log.ToString();
    void B(System.Action a) => Host.Build(() => { C = Scenes.Player(new Vector3(0, 1, 0)).transform.Find("Camera"); a(); });
    void Aim(Vector3 p) => C.rotation = Quaternion.LookRotation(p - C.position);
    void Grab(GameObject g) { Aim(g.transform.position); T.Take(); Host.Frame(); }
    void U(Vector3 p) { Aim(p); C.GetComponent<UseSensor>().Use(); Host.Frame(); }
    static GameObject O(string n, string l = "Usable") { var g = Scenes.Object(n, F, null, l); Scenes.Box(g, Vector3.one); return g; }
    static GameObject K(int c, float x) => Scenes.Key("K" + c, c, new Vector3(x, 1.7f, 2));
    static Transform In(string n, GameObject g, Vector3 p = default) => Scenes.Object(n, p, g.transform).transform;
    static void Floor() => Scenes.Box(Scenes.Object("Floor"), new Vector3(40, 1, 40), false, new Vector3(0, -0.5f, 0));
    static Switch Sw(GameObject g)
    {
        var s = g.AddComponent<Switch>();
        s.Button = In("B", g); s.Light = Scenes.Object("Light"); s.OnAngle = 30;
        return s;
    }
    static SecondNote N(Vector3 p)
    {
        var n = Scenes.Object("Note", p);
        var s = n.AddComponent<SecondNote>();
        s.TriggerCollider = Scenes.Box(n, Vector3.one, true);
        s.PlaceForStone = In("PS", n, new Vector3(0, 0.7f, 3));
        s.PlaceForRaven = In("PR", n, new Vector3(0, 3, 6));
        var st = s.StonePrefab = Scenes.Key("Stone", 0, default);
        Object.DestroyImmediate(st.GetComponent<Key>());
        st.AddComponent<Stone>().AudioSource = st.GetComponent<AudioSource>();
        var r = s.RavenPrefab = Scenes.Object("Raven");
        Scenes.Box(r, Vector3.one * 2);
        var rv = r.AddComponent<Raven>();
        rv.PlaceForKey = In("PK", r, new Vector3(0, -1.5f, 0));
        r.SetActive(false);
        Host.MakePrefab(rv.KeyPrefab = Scenes.Key("Key", 7, default));
        Host.MakePrefab(st); Host.MakePrefab(r);
        return s;
    }

    [Fact] // four held, the one before hidden; a fifth is not taken
    public void Take()
    {
        var k = new GameObject[5];
        B(() => { for (int i = 0; i < 5; i++) k[i] = K(i, 2 * i - 4); });
        foreach (var g in k) Grab(g);
        for (int i = 0; i < 4; i++) Assert.True(k[i].transform.parent == T.Hand && k[i].activeSelf == (i == 3));
        Assert.Null(k[4].transform.parent);
    }

    [Fact]
    public void Throw()
    {
        GameObject a = null, b = null;
        B(() => { a = K(1, -2); b = K(2, 2); });
        Grab(a); Grab(b);
        C.rotation = Quaternion.identity;
        T.Throw(); Host.Run(0.2f);
        Assert.True(b.transform.parent == null && b.transform.position.z > 1.2f && a.activeSelf);
    }

    [Fact] // a miss and a non-Usable hit do nothing
    public void Use()
    {
        Switch s = null, d = null;
        B(() => { s = Sw(O("S")); d = Sw(O("D", "Default")); d.transform.position = new Vector3(3, 1.7f, 3); });
        U(F + Vector3.up * 2); U(d.transform.position);
        Assert.False(s.On || d.On);
        U(F); Assert.True(s.On);
    }

    [Fact] // Default geometry ahead blocks take and use
    public void Blocked()
    {
        GameObject k = null; Switch s = null;
        B(() => { Scenes.Box(Scenes.Object("Wall", new Vector3(0, 1.7f, 1)), new Vector3(9, 2, 0.2f)); k = K(1, 2); s = Sw(O("S")); });
        Grab(k); U(F);
        Assert.True(k.transform.parent == null && !s.On);
    }

    [Fact]
    public void LockedDoor()
    {
        LockedDoor d = null; GameObject k = null;
        B(() => { d = Scenes.Door(new Vector3(0, 0, 3), 1); k = K(1, 2); });
        Grab(k); U(F);
        Assert.Matches("Door plays unlock(.|\n)*door front unlocked", L);
        Assert.True(!k && !d.Locked && !d.NavMeshObstacle.enabled);
        Host.Run(0.5f); Assert.InRange(d.Hinge.localEulerAngles.y, 30, 60);
        Host.Run(0.6f); Assert.Equal(1, d.Hinge.forward.x, 2);
        U(F); Host.Run(1.1f); Assert.Equal(1, d.Hinge.forward.z, 2);
    }

    [Fact] // a wrong key: locked and kept; the right key deeper is brought forward
    public void DoorKeys()
    {
        LockedDoor d = null; GameObject a = null, b = null, c = null;
        B(() => { d = Scenes.Door(new Vector3(0, 0, 3), 1); a = K(2, -2); b = K(1, 2); c = K(3, 4); });
        Grab(a); U(F);
        Assert.Matches("Door plays locked(.|\n)*door front locked", L);
        Assert.True(d.Locked && T.GetCurrentObject() == a);
        Grab(b); Grab(c); U(F);
        Assert.True(!d.Locked && !b && c.activeSelf && T.GetCurrentObject() == c);
    }

    [Fact]
    public void Drawer()
    {
        Drawer d = null;
        B(() => { var g = O("Drawer"); d = g.AddComponent<Drawer>(); d.Root = In("Box", g); d.OpenZ = 0.5f; d.Source = Scenes.Sound(g); d.OpenSound = Scenes.Clip("open"); d.CloseSound = Scenes.Clip("shut"); });
        U(F); Host.Run(0.6f); Assert.Equal(0.5f, d.Root.localPosition.z);
        U(F); Host.Run(0.6f); Assert.Equal(0, d.Root.localPosition.z);
        Assert.Matches("Drawer plays open(.|\n)*Drawer plays shut", L);
    }

    [Fact]
    public void Mailbox()
    {
        Mailbox m = null;
        B(() => { var g = O("Mailbox"); m = g.AddComponent<Mailbox>(); m.Root = In("Lid", g); m.OpenedXAngle = 60; m.Source = Scenes.Sound(g); m.OpenSound = Scenes.Clip("open"); m.CloseSound = Scenes.Clip("shut"); });
        U(F); Host.Run(0.6f); Assert.Equal(60, m.Root.localEulerAngles.x, 1);
        U(F); Host.Run(0.6f); Assert.Equal(0, m.Root.localEulerAngles.x, 1);
        Assert.Matches("Mailbox plays open(.|\n)*Mailbox plays shut", L);
    }

    [Fact]
    public void LightSwitch()
    {
        Switch s = null;
        B(() => s = Sw(O("S")));
        U(F); Assert.True(s.Light.activeSelf && s.Button.localEulerAngles.x == 30);
        U(F); Assert.True(!s.Light.activeSelf && s.Button.localEulerAngles.x == 0);
    }

    [Fact]
    public void Television()
    {
        AudioSource a = null;
        B(() => { var g = O("TV"); a = Scenes.Sound(g); g.AddComponent<Television>(); });
        U(F); Assert.True(a.isPlaying);
        U(F); Assert.False(a.isPlaying);
    }

    [Fact] // two landings, two sounds
    public void KeySound()
    {
        GameObject k = null;
        B(() => { Floor(); k = K(1, 5); });
        for (int i = 0; i < 2; i++) { k.transform.position += Vector3.up; k.GetComponent<Rigidbody>().isKinematic = false; Host.Run(1); }
        Assert.Equal(3, L.Split("K1 plays").Length);
    }

    [Fact] // entered twice, spawns once
    public void Note()
    {
        SecondNote n = null;
        B(() => n = N(new Vector3(0, 1, 5)));
        for (int i = 0; i < 2; i++) { C.parent.position = new Vector3(0, 1, 5); Host.Frame(); C.parent.position = default; Host.Frame(); }
        Assert.Equal(2, L.Split("note watched").Length);
        Assert.Equal(1, n.PlaceForStone.childCount);
    }

    [Fact]
    public void StoneAndRaven()
    {
        B(() => { Floor(); N(new Vector3(0, 1, 0)); });
        Host.Frame(); Grab(GameObject.Find("Stone"));
        var k = GameObject.Find("PK").transform.GetChild(0);
        T._ThrowForce = 20; Aim(k.position + Vector3.up * 2.5f); T.Throw();
        Host.Run(2); Assert.Contains("Stone plays", L);
        Assert.True(k.parent == null && k.position.y < 0.5f && k.GetComponent<AudioSource>().isPlaying);
    }
}
