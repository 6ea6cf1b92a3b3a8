/*
 * Plays the neighbour's voice lines through one shared AudioSource. Each event swaps in its own
 * clip and restarts playback, so a new event cuts off whatever line was playing.
 */
using UnityEngine;

public partial class NeighborSounds : MonoBehaviour, IEventListener
{
    public AudioSource Source;
    /// <summary>
    /// NeighborSpotted goes with "spotted_by_neighbor" and NeighborLaughing with "player_catched".
    /// </summary>
    public AudioClip NeighborSpotted, NeighborLaughing;
    /// <summary>
    /// Pool for "neighbor_stop_sound". It must hold at least one clip, because index 0 is read even
    /// when the array is empty.
    /// </summary>
    public AudioClip[] NeighborStopSounds;

    public void AddEventHandlers()
    {
        EventDispatcher.Instance.AddEventHandler("spotted_by_neighbor", OnSpottedByNeighbor);
        EventDispatcher.Instance.AddEventHandler("player_catched", OnPlayerCatched);
        EventDispatcher.Instance.AddEventHandler("neighbor_stop_sound", OnNeighborStop);
    }

    public void RemoveEventHandlers()
    {
        EventDispatcher.Instance.RemoveEventHandler("spotted_by_neighbor", OnSpottedByNeighbor);
        EventDispatcher.Instance.RemoveEventHandler("player_catched", OnPlayerCatched);
        EventDispatcher.Instance.RemoveEventHandler("neighbor_stop_sound", OnNeighborStop);
    }

    void OnSpottedByNeighbor(System.EventArgs args)
    {
        Source.clip = NeighborSpotted;
        Source.Play();
    }

    void OnPlayerCatched(System.EventArgs args)
    {
        Source.clip = NeighborLaughing;
        Source.Play();
    }

    void OnNeighborStop(System.EventArgs args)
    {
        // The integer overload of Random.Range excludes its upper bound, so a Length of 3 picks
        // index 0, 1 or 2.
        Source.clip = NeighborStopSounds[Random.Range(0, NeighborStopSounds.Length)];
        Source.Play();
    }


    void Start ()
    {
        AddEventHandlers();
    }

    void OnDestroy()
    {
        RemoveEventHandlers();
    }
}
