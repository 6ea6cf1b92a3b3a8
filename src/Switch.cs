/*
 * Each use flips On, sets the button's X angle to OnAngle or OffAngle, and shows the light only
 * while On is true.
 */
using UnityEngine;

public partial class Switch : MonoBehaviour
{
    public bool On;
    public Transform Button;
    public float OffAngle, OnAngle;
    public GameObject Light;

    public void Use()
    {
        On = !On;

        var euler = Button.localEulerAngles;
        euler.x = !On ? OffAngle : OnAngle;
        Button.localEulerAngles = euler;
        
        Light.SetActive(On);
    }
}
