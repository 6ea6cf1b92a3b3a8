/*
 * Carries the numeric Code that LockedDoor compares against, and plays its attached AudioSource on
 * every collision.
 */
using UnityEngine;

public partial class Key : MonoBehaviour 
{
	public int Code;
	private AudioSource fallSound;
    
    private void Awake()
    {
    	fallSound = GetComponent<AudioSource>();
    }

	private void OnCollisionEnter(Collision collision)
	{
		fallSound.Play();
	}
}
