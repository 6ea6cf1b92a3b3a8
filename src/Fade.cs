/*
 * Fades an Image in black by changing only its alpha, in response to dispatcher events.
 * start_fade_in ramps alpha from 1 down to 0, and start_fade_out ramps it from 0 up to 1, each
 * over roughly one second. Handlers are registered in Start and removed in OnDestroy, so the
 * dispatcher stops calling this component once it is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public partial class Fade : MonoBehaviour, IEventListener
{
    public Image Image;

    public void AddEventHandlers()
    {
        EventDispatcher.Instance.AddEventHandler("start_fade_in", OnFadeInStarted);
        EventDispatcher.Instance.AddEventHandler("start_fade_out", OnFadeOutStarted);
    }

    public void RemoveEventHandlers()
    {
        EventDispatcher.Instance.RemoveEventHandler("start_fade_in", OnFadeInStarted);
        EventDispatcher.Instance.RemoveEventHandler("start_fade_out", OnFadeOutStarted);
    }

    private void Start()
    {
        AddEventHandlers();
    }

    private void OnDestroy()
    {
        RemoveEventHandlers();
    }

    private void OnFadeInStarted( EventArgs args )
    {
        StartCoroutine( StartFadeIn() );
    }

    private void OnFadeOutStarted(EventArgs args)
    {
        StartCoroutine(StartFadeOut());
    }

    private IEnumerator StartFadeIn()
    {
        float alpha = 1.0f;
        while (alpha > 0)
        {
            // Time.deltaTime is scaled time, so while Time.timeScale is 0 alpha never changes and
            // the fade stalls.
            alpha -= Time.deltaTime;
            Image.color = new Color(0f, 0f, 0f, alpha);
            yield return new WaitForEndOfFrame();
        }
    }

    private IEnumerator StartFadeOut()
    {
        float alpha = 0.0f;
        while (alpha < 1)
        {
            // Alpha is applied after it is increased, so the final frame can set a value a little
            // above 1 before the loop exits.
            alpha += Time.deltaTime;
            Image.color = new Color(0f, 0f, 0f, alpha);
            yield return new WaitForEndOfFrame();
        }
    }
}
