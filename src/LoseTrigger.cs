/*
 * Trigger component whose enter handler takes no action on contact.
 */
using UnityEngine;

public class LoseTrigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider col)
    {
    }
}
