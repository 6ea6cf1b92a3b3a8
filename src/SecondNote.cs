/*
 * When any collider enters, spawns a stone and a raven at their anchor points and links the raven
 * to the stone. Stone.Take can then enable the raven, which drops a key.
 */
using Prime31;
using UnityEngine;

public partial class SecondNote : MonoBehaviour {
    public Collider TriggerCollider;
    public GameObject StonePrefab, RavenPrefab;
    public Transform PlaceForStone, PlaceForRaven;

    public void OnTriggerEnter(Collider other)
    {
        // Once TriggerCollider is disabled it raises no further trigger events. This keeps the
        // spawn from repeating when that collider is the one driving this callback.
        TriggerCollider.enabled = false;

        var stone = Instantiate(StonePrefab, PlaceForStone);
        stone.transform.localPosition = Vector3.zero;
        stone.transform.localRotation = Quaternion.identity;

        var raven = Instantiate(RavenPrefab, PlaceForRaven);
        raven.transform.localPosition = Vector3.zero;
        raven.transform.localRotation = Quaternion.identity;
        stone.GetComponent<Stone>().Raven = raven;

        FlurryAnalytics.logEvent("note watched");
    }
}
