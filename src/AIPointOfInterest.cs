/*
 * Makes the Neighbour agent pause at this trigger for time seconds, announcing the stop through
 * the event dispatcher before it walks on.
 */
using UnityEngine;

public partial class AIPointOfInterest : MonoBehaviour {
    public float time;
    private UnityEngine.AI.NavMeshAgent _neighbour;

    void Awake()
    {
        _neighbour = GameObject.FindGameObjectWithTag("Neighbour").GetComponent<UnityEngine.AI.NavMeshAgent>();
    }
    
    void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Neighbour") == true)
        {
            _neighbour.Stop();
            EventDispatcher.Instance.Dispatch("neighbor_stop_sound");
            // Resume is scheduled by its method name, so renaming that method would stop the agent
            // from walking on.
            Invoke("Resume", time);
        }
    }
    
    void Resume()
    {
        _neighbour.Resume();
        
    }
}
