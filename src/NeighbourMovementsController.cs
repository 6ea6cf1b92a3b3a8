/*
 * Drives the neighbour with a NavMeshAgent. It patrols random reachable waypoints, switches to a
 * run toward the player once the player is close and in its line of sight, and drops back to
 * walking when the player gets away, is out of reach, or hides. The IsRunning flag ties these
 * states together: it chooses speed and animation, decides which transition events to dispatch,
 * and lets detection skip the sight check during a chase. Contact with a Player-layer collider
 * ends the chase by freezing the player's controllers and turning and moving both characters into
 * a face-off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityStandardAssets.Characters.FirstPerson;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public partial class NeighbourMovementsController : MonoBehaviour, IEventListener
{
    public Transform waypointsRoot;
    /// <summary>
    /// maxDistanceToTriggerOnPlayer is a strict less-than limit. It applies both to noticing the
    /// player and to keeping up a chase.
    /// </summary>
    public float WalkSpeed, RunSpeed, maxDistanceToTriggerOnPlayer;
    private bool IsRunning;
    private Transform _player;
    private Animator _anim;
    private NavMeshAgent _agent;
    private List<Waypoint> _waypoints = new List<Waypoint>();
    /// <summary>
    /// Seconds since the last UpdateTarget. UpdateTarget sets it back to zero.
    /// </summary>
    private float _lastUpdate;
    /// <summary>
    /// The rotation blend grows by 2 per second, so a turn in RotateTowards lasts about 0.5 s.
    /// </summary>
    private float _speedOfRotation = 2f;

    void Start ()
    {
        // An object tagged Player must exist when Start runs.
        _player = GameObject.FindGameObjectWithTag("Player").transform;

        _anim = GetComponent<Animator>();
        _agent = GetComponent<NavMeshAgent>();

        // The list is gathered once. The default GetComponentsInChildren call skips inactive
        // Waypoints and also includes one on waypointsRoot itself.
        foreach (Waypoint wp in waypointsRoot.GetComponentsInChildren<Waypoint>())
        {
            _waypoints.Add(wp);
        }
        AddEventHandlers();
    }

    void OnDestroy()
    {
        RemoveEventHandlers();
    }

    public void AddEventHandlers()
    {
        EventDispatcher.Instance.AddEventHandler("neighbor_in_wordrobe", OnPlayerInWardrobe);
    }

    public void RemoveEventHandlers()
    {
        EventDispatcher.Instance.RemoveEventHandler("neighbor_in_wordrobe", OnPlayerInWardrobe);
    }

    /// <summary>
    /// If the neighbour is chasing, it gives up, reports "lost_player" and retargets. Because
    /// IsRunning is now false, UpdateTarget needs a fresh sight raycast to resume the chase. When
    /// not chasing, the event does nothing.
    /// </summary>
    void OnPlayerInWardrobe(System.EventArgs args)
    {
        if (IsRunning)
        {
            _agent.speed = WalkSpeed;
            _anim.SetBool("Running", false);
            IsRunning = false;
            EventDispatcher.Instance.Dispatch("lost_player");
            UpdateTarget();
        }
    }

    void Update()
    {
        _lastUpdate += Time.deltaTime;
        
        UpdateAnimator();

        // The player check runs only once 0.1 s have passed since the last retarget.
        // remainingDistance is Infinity while the path is unknown, and that is excluded so a
        // pending path never counts as arrival.
        float checkInterval = 0.1f;
        // During a chase IsPlayerNear stays true while the player is in range, so the destination
        // is re-aimed at the player's current position about ten times a second.
        if ((_lastUpdate > checkInterval && IsPlayerNear()) ||
            (_agent.remainingDistance != float.PositiveInfinity &&
             _agent.remainingDistance <= _agent.stoppingDistance))
        {
            UpdateTarget();
        }
    }

    void UpdateAnimator()
    {
        _anim.SetFloat("Speed", _agent.velocity.magnitude);
    }

    void UpdateTarget()
    {
        _lastUpdate = 0f;
        // Leaving a chase this way, or through either branch below, dispatches "lost_player" only
        // on the running-to-walking change, so listeners see one event per chase.
        if (!IsPlayerNear())
        {
            Waypoint wp = GetRandomWaypoint();
            _agent.destination = wp.transform.position;

            if (IsRunning)
            {
                _agent.speed = WalkSpeed;
                _anim.SetBool("Running", false);
                IsRunning = false;
                EventDispatcher.Instance.Dispatch("lost_player");
            }
        }
        else
        {
            // A player who is near but cannot be reached does not start a chase. The agent keeps
            // its previous destination.
            if (CanReach(_player.transform.position))
            {
                _agent.destination = _player.transform.position;

                // The guard makes "spotted_by_neighbor" fire once, when the chase begins, and not
                // on every 0.1 s retarget.
                if (!IsRunning)
                {
                    _agent.destination = _player.transform.position;
                    _agent.speed = RunSpeed;
                    _anim.SetBool("Running", true);
                    IsRunning = true;

                    EventDispatcher.Instance.Dispatch("spotted_by_neighbor");
                }
            }
            else
            {
                if (IsRunning)
                {
                    _agent.speed = WalkSpeed;
                    _anim.SetBool("Running", false);
                    IsRunning = false;

                    EventDispatcher.Instance.Dispatch("lost_player");
                }
            }
        }
    }

    /// <summary>
    /// Draws waypoints until CalculatePath succeeds for one of them. The computed NavMeshPath is
    /// thrown away, because only the success flag is used.
    /// </summary>
    Waypoint GetRandomWaypoint()
    {
        Waypoint wp;
        while (true)
        {
            wp = _waypoints[Random.Range(0, _waypoints.Count)];
            bool hasPath = _agent.CalculatePath(wp.transform.position, new NavMeshPath());
            if (hasPath)
            {
                break;
            }
        }
        return wp;
    }

    bool CanReach(Vector3 position)
    {
        return _agent.CalculatePath(position, new NavMeshPath());
    }

    /// <summary>
    /// Detection is range AND (already running OR sight). For sight, the ray starts 3 units above
    /// the pivot, follows the facing direction for 50 units, includes triggers, and must first hit
    /// a Player-tagged object, so a Default-layer wall blocks it. Example with max 10 and the
    /// player 8 units behind the neighbour: while patrolling the forward ray misses, so the player
    /// is not near. While running, the same position counts as near.
    /// </summary>
    bool IsPlayerNear()
    {
        bool inRange = Vector3.Distance(transform.position, _player.position) < maxDistanceToTriggerOnPlayer;
        bool seen = false;

        RaycastHit hit;
        if (inRange && !IsRunning &&
            Physics.Raycast(transform.position + Vector3.up * 3f, transform.forward, out hit,
                50f, LayerMask.GetMask("Default", "Player"), QueryTriggerInteraction.Collide))
        {
            seen = hit.transform.tag == "Player";
        }

        return inRange && (seen || IsRunning);
    }

    float DistanceToPlayer()
    {
        return Vector3.Distance(transform.position, _player.position);
    }

    /// <summary>
    /// Any collider on the Player layer entering this trigger counts as a catch.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            CatchPlayer();
        }
    }

    /// <summary>
    /// Stops the agent, starts two turns at once so each character faces the other, and slides the
    /// neighbour to a point 4 units from the player along the flattened line from player to
    /// neighbour. With the player at the origin and the neighbour at (0,0,2), the target is
    /// (0,0,4), so the neighbour steps back. It then disables the player's movement components and
    /// dispatches "player_catched".
    /// </summary>
    void CatchPlayer()
    {
        _agent.Stop();
        _anim.SetBool("Running", false);

        StartCoroutine(RotateTowards(_player, transform));
        StartCoroutine(RotateTowards(transform, _player));
        Vector3 direction = transform.position - _player.position;
        direction.y = 0;
        StartCoroutine(MoveTowards(transform, _player.position + direction.normalized * 4f));

        _player.GetComponent<CharacterController>().enabled = false;
        _player.GetComponent<FirstPersonController>().enabled = false;
        EventDispatcher.Instance.Dispatch("player_catched");
    }

    public void Reset()
    {
        // Resumes the agent after the Stop call in CatchPlayer.
        _agent.Resume();
    }

    IEnumerator RotateTowards(Transform obj, Transform target)
    {
        // The height difference is removed, so only yaw changes. The goal rotation is fixed when
        // the coroutine starts, so later movement by the target is ignored.
        var relativePos = target.position - obj.position;
        relativePos.y = 0;
        var rotation = Quaternion.LookRotation(relativePos);
        float t = 0f;

        while (t < 1)
        {
            obj.rotation = Quaternion.Slerp(obj.rotation, rotation, t);

            t += Time.deltaTime * _speedOfRotation;

            yield return new WaitForEndOfFrame();
        }

        // The loop can stop with t just under 1, so the exact goal rotation is set at the end.
        obj.rotation = rotation;
    }

    private IEnumerator MoveTowards(Transform obj, Vector3 position)
    {
        float t = 0f;
        // Each frame moves a fraction t of the remaining gap, which grows by 1 per second. The
        // slide slows as it closes in, lasts about a second, and then snaps to the exact position.
        while (t < 1)
        {
            obj.position = Vector3.Lerp(obj.position, position, t);

            t += Time.deltaTime * 1.0f;

            yield return new WaitForEndOfFrame();
        }

        obj.position = position;
    }
}
