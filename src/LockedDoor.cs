/*
 * Swings a hinged door between two Y angles when it is used. A lock gates the swing and opens only
 * if the object held through TakeSensor is a Key whose Code equals the door's. Lock and Unlock
 * keep an optional NavMeshObstacle enabled only while the door is locked. Use picks a sound, logs
 * unlock and locked attempts to Flurry with the scene name, then starts Open, which toggles open
 * and animates toward the new state.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

public partial class LockedDoor : MonoBehaviour 
{
	public bool Locked;
	public bool open;
	public int Code;
	public string TAG;
	public AudioSource Source;
	public AudioClip UnlockSound, LockedSound, OpenSound, CloseSound;
	public Transform Hinge;
	public float OpenAngle, ClosedAngle;
	public float openingTimeMultiplier = 1f;
	public NavMeshObstacle NavMeshObstacle;

    private void Start()
    {
        if(NavMeshObstacle)
        {
            NavMeshObstacle.enabled = Locked;
        }
    }

	public void Use(TakeSensor takeSensor)
	{
        bool unlocking = false;
		if(Locked)
		{
            // The held object is read only after this call, so the key comparison below sees
            // whatever TakeSensor reports as current afterwards.
            takeSensor.MoveKeyForward(Code);
			GameObject heldObject = takeSensor.GetCurrentObject();
			
			if(heldObject != null)
			{
				Key key = heldObject.GetComponent<Key>();
				
				if( key != null && key.Code == Code )
				{
					Unlock();
					
					Source.clip = UnlockSound;
					Source.Play();
                    Prime31.FlurryAnalytics.logEvent("door " + TAG + " unlocked at " + SceneManager.GetActiveScene().name);
                    unlocking = true;

					takeSensor.DeleteCurrent();
				}
			}
		}

		// This is checked again so that having no held object, or a key with the wrong code, plays
		// the locked sound and returns without moving the door.
		if( Locked )
		{
			Source.clip = LockedSound;
			Source.Play();	

            Prime31.FlurryAnalytics.logEvent("door " + TAG + " locked at " + SceneManager.GetActiveScene().name);

            return;
		}

		Source.clip = open? CloseSound : OpenSound;
        // When this call has just unlocked the door, the unlock clip replaces the open clip.
        if (unlocking)
            Source.clip = UnlockSound;
		Source.Play();
		StartCoroutine( Open() );
		
		
	}
	
	public IEnumerator Open()
	{
		open = !open;
		
		float value = 0;
		
		// value counts seconds, so openingTimeMultiplier is the swing duration. For example, with
		// a value of 2 the fraction rises from 0 to 1 over two seconds. LerpAngle clamps the
		// fraction, so the last frame lands on the target angle.
		while( value < openingTimeMultiplier )
		{	
			var angle = Hinge.transform.localEulerAngles;

			value += Time.deltaTime;
			
			angle.y = open? Mathf.LerpAngle( ClosedAngle, OpenAngle, value / openingTimeMultiplier ) : Mathf.LerpAngle( OpenAngle, ClosedAngle, value / openingTimeMultiplier );

			Hinge.transform.localEulerAngles = angle;

			yield return new WaitForEndOfFrame();
		}
	}

	public void Unlock()
	{
		Locked = false;
        if(NavMeshObstacle)
        {
            NavMeshObstacle.enabled = false;
        }
	}

	public void Lock()
	{
		Locked = true;
        if(NavMeshObstacle)
        {
            NavMeshObstacle.enabled = true;
        }
	}
}
