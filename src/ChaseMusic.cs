/*
 * Plays chase music from the moment the player is spotted until the player is either caught or
 * lost, driven only by dispatcher events.
 */
using UnityEngine;

public partial class ChaseMusic : MonoBehaviour, IEventListener
{
    public AudioSource Source;

    public void AddEventHandlers()
    {
        // The handler named OnSpottedByEnemy is bound to the "spotted_by_neighbor" event.
        EventDispatcher.Instance.AddEventHandler("spotted_by_neighbor", OnSpottedByEnemy);
        EventDispatcher.Instance.AddEventHandler("player_catched", OnPlayerCatched);
        EventDispatcher.Instance.AddEventHandler("lost_player", OnLostPlayer);
    }

    public void RemoveEventHandlers()
    {
        EventDispatcher.Instance.RemoveEventHandler("spotted_by_neighbor", OnSpottedByEnemy);
        EventDispatcher.Instance.RemoveEventHandler("player_catched", OnPlayerCatched);
        EventDispatcher.Instance.RemoveEventHandler("lost_player", OnLostPlayer);
    }

    void OnSpottedByEnemy(System.EventArgs args)
    {
        // The neighbour controller dispatches this event only on the move from patrol to chase, so
        // the track starts once per chase.
        Source.Play();
    }

    void OnPlayerCatched(System.EventArgs args)
    {
        // Both catching and losing the player end the chase, so both handlers stop the track.
        Source.Stop();
    }

    void OnLostPlayer(System.EventArgs args)
    {
        Source.Stop();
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
