/*
 * Plays ambient music while the object named "Character" is inside this trigger, pausing it on
 * exit and resuming it on re-entry. It listens to dispatcher events: when the player is spotted
 * the music stops and the trigger is switched off, and when the player is lost the trigger is
 * switched back on.
 */
using UnityEngine;

public partial class BackgroundMusic : MonoBehaviour, IEventListener
{
    public AudioSource Source;
    /// <summary>
    /// Tells the first entry, which must call Play, apart from later entries, which only UnPause.
    /// </summary>
    private bool started;

    /// <summary>
    /// The same method groups are passed to RemoveEventHandlers, so the delegates compare equal and
    /// can be removed.
    /// </summary>
    public void AddEventHandlers()
    {
        EventDispatcher.Instance.AddEventHandler("spotted_by_neighbor", OnSpottedByNeighbor);
        EventDispatcher.Instance.AddEventHandler("lost_player", OnLostPlayer);
    }

    public void RemoveEventHandlers()
    {
        EventDispatcher.Instance.RemoveEventHandler("spotted_by_neighbor", OnSpottedByNeighbor);
        EventDispatcher.Instance.RemoveEventHandler("lost_player", OnLostPlayer);
    }

    void Start ()
    {
        // Handlers are registered only once Start runs, so any event dispatched before then is not
        // received.
        AddEventHandlers();
    }

    void OnDestroy()
    {
        RemoveEventHandlers();
    }
    
    void OnSpottedByNeighbor(System.EventArgs args)
    {
        Source.Stop();
        enabled = false;
        // Unity still sends trigger messages to a disabled MonoBehaviour, so the collider is what
        // actually stops OnTriggerEnter and OnTriggerExit while the chase runs.
        GetComponent<Collider>().enabled = false;
    }

    void OnLostPlayer(System.EventArgs args)
    {
        enabled = true;
        GetComponent<Collider>().enabled = true;
    }

    void OnTriggerEnter(Collider other)
    {
        // Matching is by GameObject name, so only an object named exactly "Character" starts or
        // resumes the music.
        if (other.name == "Character")
        {
            if (!started)
            {
                started = true;
                Source.Play();
            }
            else
            {
                Source.UnPause();
            }
            
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.name == "Character")
        {
            Source.Pause();
        }
    }
}
