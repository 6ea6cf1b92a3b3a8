/*
 * Logs a game-finish analytics event when the end scene starts.
 */
using UnityEngine;

public class EndGame : MonoBehaviour
{
    void Start()
    {
        Prime31.FlurryAnalytics.logEvent("Game - Finish");
    }
    
    public void RateGame()
    {
    }
}
