/*
 * Lets the player hide in and leave a wardrobe by moving the object named Character between two
 * marker transforms. Use starts Enter or Exit depending on Inside, and _inProgress blocks new uses
 * until the move finishes. A player_catched event, registered in Start and removed in OnDestroy,
 * clears Inside without moving the character, so the next use enters again.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class Wardrobe : MonoBehaviour, IEventListener
{
    public Transform InsidePlace, OutsidePlace;
    public float _speedOfRotation = 2f;
    private bool Inside, _inProgress;
    private Transform Character;

    private void Start()
    {
        AddEventHandlers();
    }
    
    private void OnDestroy()
    {
        RemoveEventHandlers();
    }
    
    public void AddEventHandlers()
    {
        EventDispatcher.Instance.AddEventHandler("player_catched", OnPlayerCatched);
    }

    public void RemoveEventHandlers()
    {
        EventDispatcher.Instance.RemoveEventHandler("player_catched", OnPlayerCatched);
    }

    private void OnPlayerCatched(EventArgs args)
    {
        if (Inside)
        {
            Inside = false;
        }
    }
    
    public void Use() {
        Debug.Log("use wardrobe");
        if (_inProgress) {
            return;
        }
        
        // Character is looked up by name once, on first use.
        if (Character == null) {
            Character = GameObject.Find("Character").transform;
        }

        if (Inside) {
            StartCoroutine(Exit());
        } else {
            StartCoroutine(Enter());
        }
    }
    
    private IEnumerator Enter() {
        _inProgress = true;
        Inside = true;
        EventDispatcher.Instance.Dispatch("neighbor_in_wordrobe");
        // The rotation runs alongside the move, but only the move is awaited. At the default speed
        // of 2 the turn ends in about half of the move's one second.
        StartCoroutine(RotateTowards(Character, InsidePlace));
        yield return StartCoroutine(MoveTowards(Character, InsidePlace.position));
        _inProgress = false;
    }
    
    private IEnumerator Exit() {
        _inProgress = true;
        Inside = false;
        StartCoroutine(RotateTowards(Character, OutsidePlace));
        yield return StartCoroutine(MoveTowards(Character, OutsidePlace.position));
        _inProgress = false;
    }
    
    private IEnumerator RotateTowards(Transform obj, Transform target)
    {
        var targetRotation = target.rotation;
        var t = 0f;
        while (t < 1f)
        {
            // Slerping from the current rotation with a growing t closes the gap faster than a
            // linear blend would; the final assignment after the loop snaps to the exact target.
            obj.rotation = Quaternion.Slerp(obj.rotation, targetRotation, t);
            t += Time.deltaTime * _speedOfRotation;
            yield return new WaitForEndOfFrame();
        }
        obj.rotation = targetRotation;
    }
    
    private IEnumerator MoveTowards(Transform obj, Vector3 position) {
        float t = 0.0f;
        while (t < 1f) {
            obj.position = Vector3.Slerp(obj.position, position, t);
            t += Time.deltaTime * 1f;
            yield return new WaitForEndOfFrame();
        }
        obj.position = position;
    }
}
