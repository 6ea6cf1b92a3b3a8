/*
 * Same flow as PreLocation2 but leading to Menu: ad initialisation in Start, an interstitial after
 * half a second if one is loaded, then the menu on the first click or after eight seconds.
 */
using System.Collections;
using UnityEngine;

using AppodealAds.Unity.Api;
using CannibalSimulator;
using UnityEngine.SceneManagement;

public partial class StartSession : MonoBehaviour
{
    private bool locked;

    void Start()
    {
        // StartCoroutine runs DelayedStart up to its yield break at once, so the ad initialise
        // call happens inside Start, before the delayed ad check.
        StartCoroutine(DelayedStart());
        StartCoroutine(DelayedShowAd());
        StartCoroutine(DelayedNextScene());
    }
    
    void Update()
    {
        if (!locked && Input.GetMouseButtonDown(0))
        {
            SceneManager.LoadScene("Menu");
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
            SceneManager.LoadScene("Menu");
            locked = true;
        }
    }
}
