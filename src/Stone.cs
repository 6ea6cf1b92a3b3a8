/*
 * Take, reached through TakeSensor's "Take" message, activates the linked Raven and logs it. It
 * uses the component's enabled flag as a one-shot latch. Every collision plays AudioSource.
 */
using Prime31;
using UnityEngine;

public partial class Stone : MonoBehaviour {
    public GameObject Raven;
    public AudioSource AudioSource;

    public void Take()
    {
        if (enabled)
        {
            Raven.SetActive(true);
            enabled = false;
            FlurryAnalytics.logEvent("Stone taken");
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        AudioSource.Play();
    }
}
