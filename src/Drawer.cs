/*
 * Slides a drawer along its local Z axis between ClosedZ and OpenZ each time Use is called, and
 * plays the matching clip on one shared AudioSource. Use reads Opened to pick a direction. Each
 * coroutine flips Opened as soon as it starts, before any movement, so the flag shows the target
 * state rather than the drawer's current position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Drawer : MonoBehaviour
{

    public Transform Root;
    public bool Opened;

    public AudioClip OpenSound;
    public AudioClip CloseSound;

    public AudioSource Source;

    public float OpenZ;
    public float ClosedZ;

    public void Use()
    {
        Debug.Log("use drawer");
        if (Opened)
        {
            StartCoroutine(Close());
        }
        else
        {
            StartCoroutine(Open());
        }
    }

    private IEnumerator Open()
    {

        Source.clip = OpenSound;
        Source.Play();
        Opened = true;

        float value = 0;

        while (true)
        {
            var position = Root.transform.localPosition;
            // The lerp uses value before it is incremented, so the first frame sits exactly at
            // ClosedZ. Adding twice the frame time makes the slide last about half a second, for
            // example about 0.033 per step at 60 fps.
            position.z = Mathf.Lerp(ClosedZ, OpenZ, value);
            value += Time.deltaTime * 2;

            // Once value reaches 1, z is snapped to OpenZ so the drawer stops exactly there and
            // not at the last interpolated point.
            if (value >= 1)
            {
                position.z = OpenZ;
                Root.transform.localPosition = position;
                break;
            } else
            {
                Root.transform.localPosition = position;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    private IEnumerator Close()
    {
        Source.clip = CloseSound;
        Source.Play();
        Opened = false;

        float value = 0;

        while (true)
        {
            var position = Root.transform.localPosition;
            // This mirrors Open with the endpoints swapped, so it also takes about half a second
            // and ends snapped to ClosedZ.
            position.z = Mathf.Lerp(OpenZ, ClosedZ, value);
            value += Time.deltaTime * 2;

            if (value >= 1)
            {
                position.z = ClosedZ;
                Root.transform.localPosition = position;
                break;
            }
            else
            {
                Root.transform.localPosition = position;
                yield return new WaitForEndOfFrame();
            }
        }
    }




}
