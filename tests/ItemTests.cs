using UnityEngine;
using Xunit;

public class ItemTests : World
{
    /// <summary>
    /// A point at height 1.7, 3 ahead of the player. Usable centres a unit box on it, so the box
    /// spans y 1.2 to 2.2.
    /// </summary>
    static Vector3 Ahead = new Vector3(0, 1.7f, 3);
    Transform Camera;
    TakeSensor Taker => Camera.GetComponent<TakeSensor>();
    string Logged => Log.ToString();
    void Build(System.Action setup) => Host.Build(() => { Camera = Scenes.Player(new Vector3(0, 1, 0)).transform.Find("Camera"); setup(); });
    void Aim(Vector3 target) => Camera.rotation = Quaternion.LookRotation(target - Camera.position);
    /// <summary>
    /// One frame after Take lets the pick-up take effect before the next assertion.
    /// </summary>
    void Grab(GameObject item) { Aim(item.transform.position); Taker.Take(); Host.Frame(); }
    void UseAt(Vector3 target) { Aim(target); Camera.GetComponent<UseSensor>().Use(); Host.Frame(); }
    static GameObject Usable(string name, string layer = "Usable") { var obj = Scenes.Object(name, Ahead, null, layer); Scenes.Box(obj, Vector3.one); return obj; }
    /// <summary>
    /// Keys stand at z 2, one nearer than Ahead, so a key can be aimed at apart from a usable
    /// object.
    /// </summary>
    static GameObject KeyAt(int code, float x) => Scenes.Key("K" + code, code, new Vector3(x, 1.7f, 2));
    static Transform Child(string name, GameObject parent, Vector3 position = default) => Scenes.Object(name, position, parent.transform).transform;
    /// <summary>
    /// A box 1 thick centred at y -0.5 puts the floor's top surface at y 0.
    /// </summary>
    static void Floor() => Scenes.Box(Scenes.Object("Floor"), new Vector3(40, 1, 40), false, new Vector3(0, -0.5f, 0));
    static Switch AddSwitch(GameObject obj)
    {
        var toggle = obj.AddComponent<Switch>();
        toggle.Button = Child("B", obj); toggle.Light = Scenes.Object("Light"); toggle.OnAngle = 30;
        return toggle;
    }
    static SecondNote NoteAt(Vector3 position)
    {
        var obj = Scenes.Object("Note", position);
        var note = obj.AddComponent<SecondNote>();
        note.TriggerCollider = Scenes.Box(obj, Vector3.one, true);
        note.PlaceForStone = Child("PS", obj, new Vector3(0, 0.7f, 3));
        note.PlaceForRaven = Child("PR", obj, new Vector3(0, 3, 6));
        var stone = note.StonePrefab = Scenes.Key("Stone", 0, default);
        // The Key is removed at once, so the stone prefab carries a Stone and no Key before it
        // becomes a prefab.
        Object.DestroyImmediate(stone.GetComponent<Key>());
        stone.AddComponent<Stone>().AudioSource = stone.GetComponent<AudioSource>();
        var ravenObj = note.RavenPrefab = Scenes.Object("Raven");
        Scenes.Box(ravenObj, Vector3.one * 2);
        var raven = ravenObj.AddComponent<Raven>();
        raven.PlaceForKey = Child("PK", ravenObj, new Vector3(0, -1.5f, 0));
        // The raven prefab starts inactive.
        ravenObj.SetActive(false);
        Host.MakePrefab(raven.KeyPrefab = Scenes.Key("Key", 7, default));
        Host.MakePrefab(stone); Host.MakePrefab(ravenObj);
        return note;
    }

    [Fact] // four held, the one before hidden; a fifth is not taken
    public void Take()
    {
        var keys = new GameObject[5];
        // Keys at x = -4, -2, 0, 2 and 4, 2 apart, so each aim meets one key only.
        Build(() => { for (int i = 0; i < 5; i++) keys[i] = KeyAt(i, 2 * i - 4); });
        foreach (var key in keys) Grab(key);
        // Only the last of the four taken keys (index 3) stays shown in the hand.
        for (int i = 0; i < 4; i++) Assert.True(keys[i].transform.parent == Taker.Hand && keys[i].activeSelf == (i == 3));
        Assert.Null(keys[4].transform.parent);
    }

    [Fact]
    public void Throw()
    {
        GameObject first = null, second = null;
        Build(() => { first = KeyAt(1, -2); second = KeyAt(2, 2); });
        Grab(first); Grab(second);
        // Identity rotation faces +z, so the thrown key must travel forward past z 1.2 within 0.2
        // s. The key taken before it is shown again.
        Camera.rotation = Quaternion.identity;
        Taker.Throw(); Host.Run(0.2f);
        Assert.True(second.transform.parent == null && second.transform.position.z > 1.2f && first.activeSelf);
    }

    [Fact] // a miss and a non-Usable hit do nothing
    public void Use()
    {
        Switch usable = null, other = null;
        Build(() => { usable = AddSwitch(Usable("S")); other = AddSwitch(Usable("D", "Default")); other.transform.position = new Vector3(3, 1.7f, 3); });
        // Aiming 2 above Ahead passes over the box, which spans y 1.2 to 2.2. The second object is
        // hit but lies on the Default layer.
        UseAt(Ahead + Vector3.up * 2); UseAt(other.transform.position);
        Assert.False(usable.On || other.On);
        UseAt(Ahead); Assert.True(usable.On);
    }

    [Fact] // Default geometry ahead blocks take and use
    public void Blocked()
    {
        GameObject key = null; Switch toggle = null;
        // A wall at z 1, 9 wide and 2 high, stands before the key at z 2 and the switch at z 3.
        Build(() => { Scenes.Box(Scenes.Object("Wall", new Vector3(0, 1.7f, 1)), new Vector3(9, 2, 0.2f)); key = KeyAt(1, 2); toggle = AddSwitch(Usable("S")); });
        Grab(key); UseAt(Ahead);
        Assert.True(key.transform.parent == null && !toggle.On);
    }

    [Fact]
    public void LockedDoor()
    {
        LockedDoor door = null; GameObject key = null;
        Build(() => { door = Scenes.Door(new Vector3(0, 0, 3), 1); key = KeyAt(1, 2); });
        Grab(key); UseAt(Ahead);
        Assert.Matches("Door plays unlock(.|\n)*door front unlocked", Logged);
        Assert.True(!key && !door.Locked && !door.NavMeshObstacle.enabled);
        // Opening takes about 1 s: halfway (30 to 60 degrees) at 0.5 s, and the hinge faces +x
        // after 1.1 s.
        Host.Run(0.5f); Assert.InRange(door.Hinge.localEulerAngles.y, 30, 60);
        Host.Run(0.6f); Assert.Equal(1, door.Hinge.forward.x, 2);
        UseAt(Ahead); Host.Run(1.1f); Assert.Equal(1, door.Hinge.forward.z, 2);
        // With the multiplier at 2, the swing is only about halfway after 1 s.
        door.openingTimeMultiplier = 2; UseAt(Ahead);
        Host.Run(1); Assert.InRange(door.Hinge.localEulerAngles.y, 30, 60);
    }

    [Fact] // a wrong key: locked and kept; the right key deeper is brought forward
    public void DoorKeys()
    {
        LockedDoor door = null; GameObject wrong = null, right = null, other = null;
        Build(() => { door = Scenes.Door(new Vector3(0, 0, 3), 1); wrong = KeyAt(2, -2); right = KeyAt(1, 2); other = KeyAt(3, 4); });
        Grab(wrong); UseAt(Ahead);
        Assert.Matches("Door plays locked(.|\n)*door front locked", Logged);
        Assert.True(door.Locked && Taker.GetCurrentObject() == wrong);
        // Key 1 is now behind the current key 3, yet it opens the door, and key 3 stays current
        // and shown.
        Grab(right); Grab(other); UseAt(Ahead);
        Assert.True(!door.Locked && !right && other.activeSelf && Taker.GetCurrentObject() == other);
    }

    [Fact] // of two matching keys the first comes forward, shown, and the held key is hidden
    public void MatchingKeys()
    {
        LockedDoor door = null; GameObject first = null, second = null, held = null;
        Build(() => { door = Scenes.Door(new Vector3(0, 0, 3), 1); first = KeyAt(1, -2); second = KeyAt(1, 0); held = KeyAt(2, 2); });
        Grab(first); Grab(second); Grab(held); UseAt(Ahead);
        // The first matching key is spent on the door. The second becomes current and shown, and
        // key 2 is hidden.
        Assert.True(!door.Locked && !first && second.activeSelf && !held.activeSelf && Taker.GetCurrentObject() == second);
    }

    [Fact]
    public void Drawer()
    {
        Drawer drawer = null;
        Build(() => { var obj = Usable("Drawer"); drawer = obj.AddComponent<Drawer>(); drawer.Root = Child("Box", obj); drawer.OpenZ = 0.5f; drawer.Source = Scenes.Sound(obj); drawer.OpenSound = Scenes.Clip("open"); drawer.CloseSound = Scenes.Clip("shut"); });
        // The slide finishes within 0.6 s.
        UseAt(Ahead); Host.Run(0.6f); Assert.Equal(0.5f, drawer.Root.localPosition.z);
        UseAt(Ahead); Host.Run(0.6f); Assert.Equal(0, drawer.Root.localPosition.z);
        Assert.Matches("Drawer plays open(.|\n)*Drawer plays shut", Logged);
    }

    [Fact]
    public void Mailbox()
    {
        Mailbox mailbox = null;
        Build(() => { var obj = Usable("Mailbox"); mailbox = obj.AddComponent<Mailbox>(); mailbox.Root = Child("Lid", obj); mailbox.OpenedXAngle = 60; mailbox.Source = Scenes.Sound(obj); mailbox.OpenSound = Scenes.Clip("open"); mailbox.CloseSound = Scenes.Clip("shut"); });
        UseAt(Ahead); Host.Run(0.6f); Assert.Equal(60, mailbox.Root.localEulerAngles.x, 1);
        UseAt(Ahead); Host.Run(0.6f); Assert.Equal(0, mailbox.Root.localEulerAngles.x, 1);
        Assert.Matches("Mailbox plays open(.|\n)*Mailbox plays shut", Logged);
    }

    [Fact]
    public void LightSwitch()
    {
        Switch toggle = null;
        Build(() => toggle = AddSwitch(Usable("S")));
        // The button turns and the light changes on Use itself, with no frame run.
        UseAt(Ahead); Assert.True(toggle.Light.activeSelf && toggle.Button.localEulerAngles.x == 30);
        UseAt(Ahead); Assert.True(!toggle.Light.activeSelf && toggle.Button.localEulerAngles.x == 0);
    }

    [Fact]
    public void Television()
    {
        AudioSource audio = null;
        Build(() => { var obj = Usable("TV"); audio = Scenes.Sound(obj); obj.AddComponent<Television>(); });
        UseAt(Ahead); Assert.True(audio.isPlaying);
        UseAt(Ahead); Assert.False(audio.isPlaying);
    }

    [Fact] // two landings, two sounds
    public void KeySound()
    {
        GameObject key = null;
        Build(() => { Floor(); key = KeyAt(1, 5); });
        // Setting isKinematic also clears the body's rest, so the lifted key falls again and lands
        // a second time.
        for (int i = 0; i < 2; i++) { key.transform.position += Vector3.up; key.GetComponent<Rigidbody>().isKinematic = false; Host.Run(1); }
        // Three split parts means two "K1 plays" lines.
        Assert.Equal(3, Logged.Split("K1 plays").Length);
    }

    [Fact] // entered twice, spawns once
    public void Note()
    {
        SecondNote note = null;
        Build(() => note = NoteAt(new Vector3(0, 1, 5)));
        // Moving back between entries ends the trigger overlap, so the second move is a fresh
        // entry.
        for (int i = 0; i < 2; i++) { Camera.parent.position = new Vector3(0, 1, 5); Host.Frame(); Camera.parent.position = default; Host.Frame(); }
        // Two split parts means exactly one "note watched" line.
        Assert.Equal(2, Logged.Split("note watched").Length);
        Assert.Equal(1, note.PlaceForStone.childCount);
    }

    [Fact]
    public void StoneAndRaven()
    {
        Build(() => { Floor(); NoteAt(new Vector3(0, 1, 0)); });
        Host.Frame(); Grab(GameObject.Find("Stone"));
        var key = GameObject.Find("PK").transform.GetChild(0);
        // The aim point is 2.5 above the raven's key, allowing for the stone's drop under gravity.
        // The raised force lets it reach the key.
        Taker._ThrowForce = 20; Aim(key.position + Vector3.up * 2.5f); Taker.Throw();
        Host.Run(2); Assert.Contains("Stone plays", Logged);
        // The key is freed from the raven and falls to the floor, whose top is at y 0.
        Assert.True(key.parent == null && key.position.y < 0.5f && key.GetComponent<AudioSource>().isPlaying);
    }
}
