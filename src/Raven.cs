/*
 * Each time the raven is enabled, it spawns a key from KeyPrefab and holds it at PlaceForKey with
 * physics and collision off. On any collision it releases the first held key so that the key
 * falls.
 */
using Prime31;
using UnityEngine;

public partial class Raven : MonoBehaviour {
    public GameObject KeyPrefab;
    public Transform PlaceForKey;

    void OnEnable()
    {
        var key = Instantiate(KeyPrefab);
        key.transform.parent = PlaceForKey;
        key.transform.localPosition = Vector3.zero;
        key.transform.localRotation = Quaternion.identity;
        // A kinematic body with a disabled collider makes the key follow the raven's transform
        // instead of simulating.
        key.GetComponent<Rigidbody>().isKinematic = true;
        key.GetComponent<Collider>().enabled = false;
        FlurryAnalytics.logEvent("raven enabled");
    }

    public void OnCollisionEnter(Collision collision)
    {
        Debug.Log("col");
        
        FlurryAnalytics.logEvent("raven collision");

        // The guard means a collision after the key has already dropped only logs.
        if (PlaceForKey.childCount > 0)
        {
            var key = PlaceForKey.GetChild(0);
            key.parent = null;
            key.GetComponent<Rigidbody>().isKinematic = false;
            key.GetComponent<Collider>().enabled = true;
            FlurryAnalytics.logEvent("raven drop");
        }
    }
}
