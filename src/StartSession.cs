using System.Collections;
using UnityEngine;

using AppodealAds.Unity.Api;
using UnityEngine.SceneManagement;

public partial class StartSession : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(DelayedStart());
        // Unlike the level intro, no ad coroutine is started here, so DelayedShowAd never runs.
        StartCoroutine(DelayedNextScene());
    }
    
    void Update()
    {
        // locked keeps the tap and the eight-second timer from both loading Menu.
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
