// The host's part: the game's scenes built in code, with the objects their scripts expect, set as
// a scene would set them. Clips and sprites are blank placeholders.
using Facebook.Unity;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;

/// <summary>
/// The builders run inside Host.Build when the next Host.Frame takes up a pending load, after every
/// root object not kept from the last scene is removed.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Host.AddScene appends in call order and SceneManager.LoadScene(int) looks the name up by
    /// position, so this order is the build order: index 0 is "Start", 2 is "Location1", 5 is
    /// "End". A name not registered loads an empty scene.
    /// </summary>
    public static void Register()
    {
        Host.AddScene("Start", Start);
        Host.AddScene("Menu", Menu);
        Host.AddScene("Location1", Location1);
        Host.AddScene("pre Location2", () => Object("Intro").AddComponent<PreLocation2>());
        Host.AddScene("Location2", Location2);
        Host.AddScene("End", () => Object("End").AddComponent<EndGame>());
    }

    /// <summary>
    /// The object is parented before its position is set, and SetParent keeps local values, so
    /// position is local to the parent. With no parent the object is a root, which the next scene
    /// load removes.
    /// </summary>
    public static GameObject Object(string name, Vector3 position = default, Transform parent = null, string layer = "Default")
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        go.layer = LayerMask.NameToLayer(layer);
        return go;
    }

    /// <summary>
    /// Size and center are local: the door's box, height 3 with center y 1.5, runs from y 0 to 3
    /// above the door's origin.
    /// </summary>
    public static Collider Box(GameObject go, Vector3 size, bool isTrigger = false, Vector3 center = default)
    {
        var box = go.AddComponent<Collider>();
        box.size = size;
        box.isTrigger = isTrigger;
        box.center = center;
        return box;
    }

    /// <summary>
    /// The clip takes the object's name, so each logged sound line names both, for example a clip
    /// "Key" on the key.
    /// </summary>
    public static AudioSource Sound(GameObject go)
    {
        var source = go.AddComponent<AudioSource>();
        source.clip = Clip(go.name);
        return source;
    }

    public static AudioClip Clip(string name) => new AudioClip { name = name };

    static void Start()
    {
        Object("StartSession").AddComponent<StartSession>();
        var rateUs = Object("RateUs").AddComponent<RateUs>();
        rateUs._linkRateUs = "market://details?id=";
        Object("Facebook").AddComponent<facebook_analytics>();
    }

    static void Menu()
    {
        var menu = Object("Menu").AddComponent<MenuController>();
        menu.soundEnabledSprite = new Sprite { name = "sound on" };
        menu.soundDisabledSprite = new Sprite { name = "sound off" };
        // Program's sound command finds this object by the name "SoundButton" and passes its
        // Button to the menu, so the name must stay.
        var button = Object("SoundButton");
        button.AddComponent<Button>();
        button.AddComponent<Image>().sprite = menu.soundEnabledSprite;
    }

    /// <summary>The player, tall enough for the neighbour's sight ray, with a camera holding both sensors.</summary>
    public static GameObject Player(Vector3 position)
    {
        // Program finds the player as "Character" and its camera as the child "Camera", and both
        // exits react to "Character", so these names must stay.
        var player = Object("Character", position, null, "Player");
        player.tag = "Player";
        var body = player.AddComponent<CharacterController>();
        // Height 4 with center y 1 spans local y -1 to 3; at the spawn height y 1 that is world y
        // 0 to 4, on the Location1 floor.
        body.size = new Vector3(1, 4, 1);
        body.center = new Vector3(0, 1, 0);
        player.AddComponent<FirstPersonController>();
        var camera = Object("Camera", new Vector3(0, 0.7f, 0), player.transform);
        var take = camera.AddComponent<TakeSensor>();
        take.Hand = Object("Hand", new Vector3(0.3f, -0.3f, 0.5f), camera.transform).transform;
        take._ThrowForce = 5;
        // The use sensor gets the camera's own TakeSensor, not a second one.
        camera.AddComponent<UseSensor>().TakeSensor = take;
        return player;
    }

    public static GameObject Key(string name, int code, Vector3 position)
    {
        var key = Object(name, position);
        key.AddComponent<Rigidbody>().isKinematic = true;
        // In Location1 the key sits at y 0.15, so this 0.3 box's bottom is at y 0, on the floor.
        Box(key, new Vector3(0.3f, 0.3f, 0.3f));
        Sound(key);
        key.AddComponent<Key>().Code = code;
        // The trigger child, on the Takable layer and larger than the solid box, points back at
        // the key root through Takable.Root.
        var trigger = Object("Trigger", Vector3.zero, key.transform, "Takable");
        Box(trigger, Vector3.one, true);
        trigger.AddComponent<Takable>().Root = key;
        return key;
    }

    public static LockedDoor Door(Vector3 position, int code)
    {
        var go = Object("Door", position, null, "Usable");
        Box(go, new Vector3(2, 3, 0.2f), false, new Vector3(0, 1.5f, 0));
        var door = go.AddComponent<LockedDoor>();
        door.Locked = true;
        door.Code = code;
        door.TAG = "front";
        door.OpenAngle = 90;
        door.Source = Sound(go);
        door.UnlockSound = Clip("unlock");
        door.LockedSound = Clip("locked");
        door.OpenSound = Clip("door open");
        door.CloseSound = Clip("door close");
        door.Hinge = Object("Hinge", Vector3.zero, go.transform).transform;
        // The obstacle repeats the collider's size and center, so both cover the same space.
        door.NavMeshObstacle = go.AddComponent<NavMeshObstacle>();
        door.NavMeshObstacle.size = new Vector3(2, 3, 0.2f);
        door.NavMeshObstacle.center = new Vector3(0, 1.5f, 0);
        // A 3 by 3 by 3 trigger child surrounds the door and links back to it through
        // AIDoorTrigger.door.
        var aiTrigger = Object("AITrigger", Vector3.zero, go.transform, "Ignore Raycast");
        Box(aiTrigger, new Vector3(3, 3, 3), true, new Vector3(0, 1.5f, 0));
        aiTrigger.AddComponent<AIDoorTrigger>().door = door;
        return door;
    }

    /// <summary>The neighbour with its waypoints, all beyond the door.</summary>
    public static NeighbourMovementsController Neighbour(Vector3 position, params Vector3[] waypoints)
    {
        var root = Object("Waypoints");
        // Waypoints become children of one root in the order given; the neighbour gets only that
        // root.
        foreach (var point in waypoints) Object("Waypoint", point, root.transform).AddComponent<Waypoint>();
        var go = Object("Neighbour", position);
        go.tag = "Neighbour";
        var agent = go.AddComponent<NavMeshAgent>();
        agent.stoppingDistance = 0.5f;
        agent.speed = 2;
        go.AddComponent<Animator>();
        Box(go, new Vector3(1, 2, 1), true, new Vector3(0, 1, 0));
        var sounds = go.AddComponent<NeighborSounds>();
        sounds.Source = Sound(go);
        sounds.NeighborSpotted = Clip("spotted line");
        sounds.NeighborLaughing = Clip("laugh");
        sounds.NeighborStopSounds = new[] { Clip("hum"), Clip("cough") };
        var neighbour = go.AddComponent<NeighbourMovementsController>();
        neighbour.waypointsRoot = root.transform;
        neighbour.WalkSpeed = 2;
        neighbour.RunSpeed = 5;
        neighbour.maxDistanceToTriggerOnPlayer = 10;
        return neighbour;
    }

    static void Location1()
    {
        // The floor's top lies at y 0: height 1 centered at y -0.5.
        Box(Object("Floor"), new Vector3(60, 1, 60), false, new Vector3(0, -0.5f, 0));
        Player(new Vector3(0, 1, 0));
        // Along z the layout runs player 0, door 5, waypoints 12 to 26 with the neighbour starting
        // at 20, exit 30.
        Neighbour(new Vector3(0, 0, 20), new Vector3(0, 0, 12), new Vector3(0, 0, 26), new Vector3(4, 0, 20));
        Door(new Vector3(0, 0, 5), 1);
        Key("Key", 1, new Vector3(2, 0.15f, 2));
        var drawer = Object("Drawer", new Vector3(-2, 1, 2), null, "Usable");
        Box(drawer, Vector3.one);
        var drawerScript = drawer.AddComponent<Drawer>();
        drawerScript.Root = Object("Box", Vector3.zero, drawer.transform).transform;
        drawerScript.OpenZ = 0.5f;
        drawerScript.Source = Sound(drawer);
        drawerScript.OpenSound = Clip("drawer open");
        drawerScript.CloseSound = Clip("drawer close");
        var music = Object("BackgroundMusic", Vector3.zero, null, "Ignore Raycast");
        // This trigger, 10 by 4 by 10 about the origin, already holds the player at the start.
        Box(music, new Vector3(10, 4, 10), true, new Vector3(0, 2, 0));
        music.AddComponent<BackgroundMusic>().Source = Sound(music);
        var chase = Object("ChaseMusic");
        chase.AddComponent<ChaseMusic>().Source = Sound(chase);
        var fade = Object("Fade");
        fade.AddComponent<Fade>().Image = fade.AddComponent<Image>();
        var game = Object("GameController");
        game.AddComponent<GameController>();
        // LevelManager.Awake makes this the static Instance once the scene is built.
        game.AddComponent<LevelManager>().restartOnDead = true;
        var exit = Object("Exit", new Vector3(0, 0, 30), null, "Ignore Raycast");
        Box(exit, new Vector3(2, 3, 2), true);
        exit.AddComponent<SecondLevelTrigger>().TriggerOnBrinningGameObjectName = "Character";
    }

    static void Location2()
    {
        Player(new Vector3(0, 1, 0));
        var exit = Object("Exit", new Vector3(0, 0, 10));
        Box(exit, new Vector3(2, 3, 2), true);
        var trigger = exit.AddComponent<ThirdLevelTrigger>();
        trigger.TriggerOnBrinningGameObjectName = "Character";
        // "End" must match the name Register gives that scene.
        trigger.SceneToLoad = "End";
    }
}
