/*
 * Lets the player pick up, carry, cycle, throw and delete objects. Carried objects form a stack of
 * at most four, parented to Hand. Only the top of the stack is active, and each operation hides or
 * reveals the neighbouring entry to keep that true.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class TakeSensor : MonoBehaviour
{
    public Transform Hand;
    public float _ThrowForce;
    /// <summary>
    /// The last element is the held, visible item. Earlier entries stay parented to Hand but are
    /// inactive.
    /// </summary>
    private List<Transform> _inventory = new List<Transform>();

    public void Take()
    {
        RaycastHit hit;
        // The Default layer is in the mask, so a wall hit first ends the pick-up when the layer
        // check below fails.
        if (_inventory.Count < 4 &&
            Physics.Raycast(transform.position, transform.forward, out hit, 8, LayerMask.GetMask("Takable", "Default"), QueryTriggerInteraction.Collide))
        {
            Debug.Log(hit.collider.gameObject.name);
            if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Takable"))
            {
                GameObject go = hit.collider.gameObject;
                Debug.Log(go.name);
                Takable takable = go.GetComponent<Takable>();
                // The object that is carried is Takable.Root, which may differ from the trigger
                // object the ray hit.
                Transform root = takable.Root.transform;
                root.GetComponent<Rigidbody>().isKinematic = true;

                foreach (Collider col in root.GetComponents<Collider>())
                {
                    col.enabled = false;
                }
                // Lets a component on the root, such as Stone.Take, react to being picked up.
                // Roots without a receiver are skipped without error.
                root.SendMessage("Take", SendMessageOptions.DontRequireReceiver);

                takable.gameObject.SetActive(false);
                // worldPositionStays is true, but the local position and rotation are zeroed right
                // after, so the item always ends up on Hand.
                root.SetParent(Hand, true);
                root.localPosition = Vector3.zero;
                root.localRotation = Quaternion.identity;
                if (_inventory.Count > 0)
                {
                    // hide current
                    Transform obj = _inventory[_inventory.Count - 1];
                    obj.gameObject.SetActive(false);
                }
                _inventory.Add(root);
            }
        }
    }

    public GameObject GetCurrentObject()
    {
        if (_inventory.Count == 0)
            return null;
        return _inventory[_inventory.Count - 1].gameObject;
    }

    /// <summary>
    /// Runs only when the held item is a Key whose Code differs from the requested one. It then
    /// swaps that item with the first lower Key whose Code matches. Example: [key code 1, stone,
    /// key code 2] with code 1 becomes [key code 2, stone, key code 1], and the code-1 key is
    /// shown.
    /// </summary>
    public void MoveKeyForward(int code)
    {
        GameObject obj = GetCurrentObject();
        if (obj != null && obj.GetComponent<Key>() != null &&
            obj.GetComponent<Key>().Code != code)
        {
            for (int i = 0; i < _inventory.Count - 1; i++)
            {
                GameObject go = _inventory[i].gameObject;
                Key key = go.GetComponent<Key>();
                if (key != null && key.Code == code)
                {
                    _inventory[i] = obj.transform;
                    _inventory[_inventory.Count - 1] = go.transform;
                    obj.SetActive(false);
                    go.SetActive(true);
                    break;
                }
           }
        }
    }

    public void Throw()
    {
        if (_inventory.Count > 0)
        {
            Transform item = _inventory[_inventory.Count - 1];

            // The root must have a child named "Trigger" with a Takable. Reactivating it makes the
            // item pickable again.
            var trigger = item.Find("Trigger").GetComponent<Takable>();
            trigger.gameObject.SetActive(true);

            item.GetComponent<Rigidbody>().isKinematic = false;
            item.GetComponent<Rigidbody>().AddForce(transform.forward * _ThrowForce, ForceMode.Impulse);
            // Unparenting after the impulse still lets the free body fly, because the force is
            // applied by the next physics step.
            item.parent = null;
            foreach (Collider col in item.GetComponents<Collider>())
            {
                col.enabled = true;
            }
            _inventory.RemoveAt(_inventory.Count - 1);
            if (_inventory.Count > 0)
            {
                Transform obj = _inventory[_inventory.Count - 1];
                obj.gameObject.SetActive(true);
            }
        }
    }

    public void DeleteCurrent()
    {
        if (_inventory.Count > 0)
        {
            Transform item = _inventory[_inventory.Count - 1];
            // DestroyImmediate removes the object at once, so it never shows alongside the newly
            // revealed item.
            DestroyImmediate(item.gameObject);
            _inventory.RemoveAt(_inventory.Count - 1);
            if (_inventory.Count > 0)
            {
                Transform obj = _inventory[_inventory.Count - 1];
                obj.gameObject.SetActive(true);
            }
        }
    }
}
