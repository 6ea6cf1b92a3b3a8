/*
 * Halts the tagged Neighbour agent at an unlocked, closed door, opens the door, and resumes the
 * agent after a delay.
 */
using UnityEngine;

public partial class AIDoorTrigger : MonoBehaviour{
    public LockedDoor door;
    private UnityEngine.AI.NavMeshAgent neighbour;

    private void Awake() {
        neighbour = GameObject.FindGameObjectWithTag("Neighbour").GetComponent<UnityEngine.AI.NavMeshAgent>();
    }
    
    void OnTriggerEnter(Collider col)
    {
        if (!door.Locked && !door.open && col.CompareTag("Neighbour"))
        {               
             neighbour.Stop();
             StartCoroutine(door.Open());
             // openingTimeMultiplier is used as the resume delay in seconds.
             Invoke("Resume", door.openingTimeMultiplier);
        }
    }

    void Resume()
    {
        neighbour.Resume();
    }
}
