/*
 * Restarts play after the player is caught. On player_catched it posts start_fade_in and waits 0.1
 * s. It reloads the active scene only when LevelManager's restartOnDead is set. It always clears
 * IngameReport's start checkpoint and objects, restores timeScale to 1, and posts start_fade_out.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections;

public class GameController : MonoBehaviour, IEventListener
{
	public void AddEventHandlers()
	{
		EventDispatcher.Instance.AddEventHandler("player_catched", OnPlayerCatched);
	}

	public void RemoveEventHandlers()
	{
		EventDispatcher.Instance.RemoveEventHandler("player_catched", OnPlayerCatched);
	}

	private void Start()
	{
		AddEventHandlers();
	}
	
	private void OnDestroy()
	{
		RemoveEventHandlers();
	}

    private void OnPlayerCatched( EventArgs args )
    {
		StartCoroutine(ResetGameRoutine());
    }
    
    private IEnumerator ResetGameRoutine()
    {
        //Fade in
		EventDispatcher.Instance.PostEvent("start_fade_in", EventArgs.Empty);

        //Wait a sec
        yield return new WaitForSeconds(0.1f);

        //Restart game
        if (LevelManager.Instance.restartOnDead)
        {
			IngameReport.Instance.ResetRepeats();
			Scene scene = SceneManager.GetActiveScene();
			// The async load is not awaited, so the lines that follow run before the reloaded
			// scene becomes active.
			SceneManager.LoadSceneAsync( scene.name );
        }
		IngameReport.Instance.startCheckPoint = null;
        IngameReport.Instance.startObjects = null;

		// The fade coroutines advance on scaled time, so timeScale must be back at 1 before the
		// fade-out is posted.
		Time.timeScale = 1;

        //Fade out
		EventDispatcher.Instance.PostEvent("start_fade_out", EventArgs.Empty);
    }
}
