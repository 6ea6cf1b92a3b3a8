/*
 * An empty component, so only the object carrying it and its position matter.
 */
using UnityEngine;

public class Waypoint : MonoBehaviour
{
}
