/*
 * Splash-style screen that initialises ads and shows an interstitial if one is ready after half a
 * second. It moves to Location2 on the first click or after eight seconds, whichever comes first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

using AppodealAds.Unity.Api;
using CannibalSimulator;

public partial class PreLocation2 : MonoBehaviour
{
    /// <summary>
    /// Set by whichever path loads Location2 first, so the click and the timer never both load it.
    /// </summary>
    private bool locked;

    void Start()
    {
        StartCoroutine(DelayedStart());
        StartCoroutine(DelayedShowAd());
        StartCoroutine(DelayedNextScene());
    }
    
    void Update()
    {
        if (!locked && Input.GetMouseButtonDown(0))
        {
            SceneManager.LoadScene("Location2");
            locked = true;
        }
    }
    
    IEnumerator DelayedStart() {
        AppodealController._intialize();
        yield break;
    }
    
    IEnumerator DelayedShowAd() {
        yield return new WaitForSeconds(0.5f);

        if (AppodealController.isInterstitialLoaded()) {
            AppodealController.showInterstitial();
        }
    }
    
    IEnumerator DelayedNextScene() {
        yield return new WaitForSeconds(8f);

        if (!locked) {
            SceneManager.LoadScene("Location2");
            locked = true;
        }
    }
}
