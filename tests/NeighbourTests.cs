/*
 * Drives the neighbour's patrol, chase, catch, door and hiding behaviour and checks the results
 * through its NavMeshAgent, Animator, transforms and the captured log. Most tests call Build,
 * which places a player and a neighbour with waypoints on the x = 0 line inside Host.Build. The
 * tests then advance simulated time with Host.Run or Host.Frame and assert. Count reads event
 * lines from the console text that World collects, and it counts from the start of the test.
 * Caught and Halts each hold one script that two tests share.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;
using static Scenes;

public class NeighbourTests : World
{
    NeighbourMovementsController neighbour;
    GameObject player;
    NavMeshAgent Agent => neighbour.GetComponent<NavMeshAgent>();
    Animator Animator => neighbour.GetComponent<Animator>();
    /// <summary>
    /// Splitting on the text gives one more piece than there are occurrences, so a log "a x b x"
    /// split on "x" yields three pieces and the result is 2.
    /// </summary>
    int Count(string text) => Log.ToString().Split(text).Length - 1;
    /// <summary>
    /// Arguments are x, then z, with the height last, so Point(50, 0, 1) is (50, 1, 0); every
    /// neighbour and waypoint position here has y = 0.
    /// </summary>
    static Vector3 Point(float x, float z, float y = 0) => new Vector3(x, y, z);
    /// <summary>
    /// Passes when the two vectors lie within rounding to two decimal places of each other, for
    /// both positions and directions.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.Equal(0, Vector3.Distance(expected, actual), 2);
    /// <summary>
    /// Each waypoint is a z value turned into a point at x = 0. The more callback runs inside the
    /// same build, so extra doors, boxes or wardrobes exist before the first frame.
    /// </summary>
    void Build(Vector3 playerAt, float neighbourZ, Action more, params float[] waypoints) => Host.Build(() =>
    {
        player = Player(playerAt);
        neighbour = Neighbour(Point(0, neighbourZ), Array.ConvertAll(waypoints, z => Point(0, z)));
        more?.Invoke();
    });

    [Fact]
    public void Patrol()
    {
        // The player stands 50 units to the side, so it is never spotted and the neighbour only
        // patrols between z = 10 and z = -10.
        Build(Point(50, 0, 1), 0, null, 10, -10);
        Host.Run(0.1f);
        float z = Agent.destination.z;
        // Either waypoint may come first, so only the distance of the destination is checked.
        Assert.Equal(10, Math.Abs(z));
        Assert.True(Animator.GetFloat("Speed") > 0);
        Assert.Equal(Agent.velocity.magnitude, Animator.GetFloat("Speed"));
        // At the walking speed of 2 asserted in SpotAndChase, the 10 units to the first waypoint
        // take 5 s, so after 5.5 s the destination has switched to the other waypoint.
        Host.Run(5.5f);
        Assert.Equal(-z, Agent.destination.z);
        // With the neighbour placed 10 units beside the new destination, a further 0.1 s is enough
        // for the animator Speed to reach the full walking speed of 2.
        neighbour.transform.position = Point(-10, -z);
        Host.Run(0.1f);
        Assert.Equal(2, Animator.GetFloat("Speed"), 2);
    }

    [Fact]
    public void SpotAndChase()
    {
        // The player is 9 units straight ahead, close enough to be spotted within 0.5 s.
        Build(Point(0, 9, 1), 0, null, -10);
        Host.Run(0.5f);
        Assert.Equal(1, Count("spotted_by_neighbor"));
        Assert.True(Animator.GetBool("Running"));
        // A chase raises the agent speed to 5 and aims the agent at the player's position.
        Assert.Equal(5, Agent.speed);
        Assert.Equal(9, Agent.destination.z);
        // Moved 40 units behind the neighbour, the player is lost within 1.5 s, and the walking
        // speed and the only waypoint are restored.
        player.transform.position = Point(0, -40, 1);
        Host.Run(1.5f);
        Assert.Equal(1, Count("lost_player"));
        Assert.False(Animator.GetBool("Running"));
        Assert.Equal(2, Agent.speed);
        Assert.Equal(-10, Agent.destination.z);
    }

    [Fact]
    public void Catch()
    {
        // Starting only 3 units away, the player is reached and caught within 2 s.
        Build(Point(0, 3, 1), 0, null, -10);
        Host.Run(2);
        Assert.Equal(1, Count("player_catched"));
        Assert.Equal(0, Agent.velocity.magnitude);
        Assert.False(player.GetComponent<CharacterController>().enabled);
        Assert.False(player.GetComponent<FirstPersonController>().enabled);
        // After the catch the two stand 4 units apart on the ground plane and face each other: the
        // player looks along the offset toward the neighbour, and the neighbour looks the opposite
        // way.
        var offset = neighbour.transform.position - player.transform.position;
        offset.y = 0;
        Assert.Equal(4, offset.magnitude, 2);
        Near(offset.normalized, player.transform.forward);
        Near(offset.normalized * -1, neighbour.transform.forward);
    }

    // Catch in Location1: fade in, after 0.1 s reload (or not), reports cleared, timeScale 1, fade out.
    void Caught(bool restart)
    {
        Load("Location1");
        LevelManager.Instance.restartOnDead = restart;
        var report = IngameReport.Instance;
        var character = GameObject.Find("Character").transform;
        // Both report fields get values here so that the catch can be seen to clear them.
        report.startCheckPoint = character;
        report.startObjects = new GameObject[0];
        // A time scale of 0.5 lets the test show that the catch puts the scale back to 1.
        Time.timeScale = 0.5f;
        // Putting the character on the neighbour's position causes the catch on the next frame.
        character.position = GameObject.Find("Neighbour").transform.position;
        Host.Frame();
        Assert.Equal(1, Count("start_fade_in"));
        Assert.Equal(0, Count("start_fade_out"));
        Host.Run(0.5f);
        Assert.Equal(1, Count("start_fade_out"));
        Assert.Null(report.startCheckPoint);
        Assert.Null(report.startObjects);
        Assert.Equal(1, Time.timeScale);
        // The count includes the Load above, so a restart makes it 2.
        Assert.Equal(restart ? 2 : 1, Count("\"Location1\" loaded"));
    }

    [Fact]
    public void RestartAfterCatch() => Caught(true);

    [Fact]
    public void NoRestartWhenOff() => Caught(false);

    [Fact]
    public void Fade()
    {
        UnityEngine.UI.Image image = null;
        // The local image is set inside the build so that the loop can read its alpha.
        Host.Build(() => { var fade = Object("Fade"); fade.AddComponent<Fade>().Image = image = fade.AddComponent<UnityEngine.UI.Image>(); });
        Host.Frame();
        // Fading in drives alpha to 0 and fading out drives it to 1; either fade is about halfway
        // after 0.5 s and finished after 1.1 s.
        foreach (var (phase, end) in new[] { ("in", 0f), ("out", 1f) })
        {
            EventDispatcher.Instance.Dispatch("start_fade_" + phase);
            Host.Run(0.5f);
            Assert.InRange(image.color.a, 0.4f, 0.6f);
            Host.Run(0.6f);
            Assert.Equal(end, image.color.a, 0.1f);
        }
    }

    // The neighbour walks into a trigger, stands still, then walks on.
    void Halts(float neighbourZ, Action more)
    {
        // The player stays out of sight while the neighbour walks from neighbourZ toward the
        // single waypoint at z = 10, which lies through the trigger at the origin.
        Build(Point(50, 0, 1), neighbourZ, more, 10);
        Host.Run(0.5f);
        var z = neighbour.transform.position.z;
        // Over this 0.6 s the z position stays the same, which shows the neighbour is standing.
        Host.Run(0.6f);
        Assert.Equal(z, neighbour.transform.position.z);
        Host.Run(0.5f);
        // A positive z velocity shows that the neighbour walks on toward the waypoint.
        Assert.True(Agent.velocity.z > 0);
    }

    [Fact]
    public void NeighbourOpensDoors()
    {
        LockedDoor door = null;
        // The door at the origin starts locked, so the callback unlocks it before the neighbour
        // arrives.
        Halts(-2.5f, () => { door = Door(Vector3.zero, 1); door.Locked = false; });
        Assert.True(door.open);
        // An open door has its hinge turned to 90 degrees about y, with a tolerance of 1 degree.
        Assert.Equal(90, door.Hinge.localEulerAngles.y, 1);
    }

    [Fact]
    public void PointsOfInterest()
    {
        Halts(-1.5f, () => Box(Object("POI"), Vector3.one, true).gameObject.AddComponent<AIPointOfInterest>().time = 1);
        Assert.Equal(1, Count("neighbor_stop_sound"));
    }

    // Locked door, open door, non-Neighbour at a door and at a point of interest: nothing.
    [Fact]
    public void TriggersIgnore()
    {
        LockedDoor door = null;
        // The door at the origin starts locked, and the point of interest sits at x = 20.
        Build(Point(50, 0, 1), -10, () => { door = Door(Vector3.zero, 1); Box(Object("POI", Point(20, 0)), Vector3.one, true).gameObject.AddComponent<AIPointOfInterest>(); }, -20);
        // With the controller disabled the neighbour is moved only by hand; At places an object
        // and runs one frame so that the trigger fires.
        neighbour.enabled = false;
        void At(GameObject obj, float x, float z = 0) { obj.transform.position = Point(x, z); Host.Frame(); }
        At(neighbour.gameObject, 0);
        Assert.False(door.open);
        // Moving back to z = -10 between visits makes each return to the door a fresh entry.
        At(neighbour.gameObject, 0, -10);
        door.Locked = false;
        door.open = true;
        // Entering a door that is already open leaves it open.
        At(neighbour.gameObject, 0);
        Assert.True(door.open);
        door.open = false;
        At(neighbour.gameObject, 0, -10);
        // The player at the door and at the point of interest opens nothing and plays no stop
        // sound.
        At(player, 0);
        At(player, 20);
        Assert.False(door.open);
        Assert.Equal(0, Count("neighbor_stop_sound"));
    }

    [Fact]
    public void LockedWaypointNeverPicked()
    {
        // A locked door at z = 5 stands between the neighbour and the waypoint at 10, so only the
        // waypoint at 0 can be the destination.
        Build(Point(50, 0, 1), 0, () => Door(Point(0, 5), 1), 10, 0);
        Host.Run(1);
        Assert.Equal(0, Agent.destination.z);
    }

    // Behind a locked door: no chase; the way blocked during a chase: "lost_player".
    [Fact]
    public void UnreachablePlayer()
    {
        LockedDoor door = null;
        // The locked door at z = -4 lies between the neighbour at -8 and the player at the origin.
        Build(Point(0, 0, 1), -8, () => door = Door(Point(0, -4), 1), -15);
        Host.Run(0.3f);
        Assert.Equal(0, Count("spotted_by_neighbor"));
        // Unlocking the door lets the neighbour spot the player within one frame.
        door.Unlock();
        Host.Frame();
        Assert.Equal(1, Count("spotted_by_neighbor"));
        // Locking the door again during the chase cuts the path, and the chase ends within 0.2 s.
        door.Lock();
        Host.Run(0.2f);
        Assert.Equal(1, Count("lost_player"));
        Assert.False(Animator.GetBool("Running"));
    }

    [Fact]
    public void Wardrobe()
    {
        Wardrobe wardrobe = null;
        Build(Point(0, 6, 1), 0, () =>
        {
            wardrobe = Object("Wardrobe").AddComponent<Wardrobe>();
            wardrobe.InsidePlace = Object("In", Point(3, 6, 1)).transform;
            wardrobe.OutsidePlace = Object("Out", Point(0, 8, 1)).transform;
        }, -10);
        // One frame lets the neighbour react to the player 6 units away before the wall is added.
        Host.Frame();
        // The wall at z = 3 is 9 wide, 9 high and 1 deep, so it stands between the neighbour and
        // the player.
        Box(Object("Wall", Point(0, 3)), Point(9, 1, 9));
        wardrobe.Use();
        // Hiding logs the wardrobe line immediately followed by the lost_player event, and it
        // moves the player to InsidePlace.
        Host.Run(1.1f);
        Assert.Contains("wordrobe\nevent lost_player", Log.ToString());
        Near(Point(3, 6, 1), player.transform.position);
        EventDispatcher.Instance.Dispatch("player_catched");
        wardrobe.Use();
        Host.Run(1.1f);
        Assert.Equal(2, Count("neighbor_in_wordrobe"));
        // The third Use brings the player out to OutsidePlace.
        wardrobe.Use();
        Host.Run(1.1f);
        Near(Point(0, 8, 1), player.transform.position);
    }
}
