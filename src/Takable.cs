/*
 * Links an object, such as a key's trigger child, to its Root object.
 */
using UnityEngine;

public class Takable : MonoBehaviour
{
    public GameObject Root;
}
