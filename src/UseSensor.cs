/*
 * Casts a ray up to 8 units forward and sends "Use" to the first hit object if it is on the Usable
 * layer, passing the TakeSensor so the receiver can inspect the carried item.
 */
using UnityEngine;

public partial class UseSensor : MonoBehaviour
{
    public TakeSensor TakeSensor;

    public void Use()
    {
        Debug.Log("use sensor");
        RaycastHit hit;
        // A Default-layer hit in front of a usable object ends the action, because that hit fails
        // the Usable layer check.
        if (Physics.Raycast(transform.position, transform.forward, out hit, 8, LayerMask.GetMask("Usable", "Default"), QueryTriggerInteraction.Collide))
        {
            Debug.Log(hit.collider.gameObject.name);
            if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Usable"))
            {
                GameObject go = hit.collider.gameObject;
                go.SendMessage("Use", TakeSensor, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
