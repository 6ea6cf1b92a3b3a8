/*
 * Animates a mailbox lid between two local X angles when it is used, and plays an open or close
 * clip first. Use picks the direction from Opened. Each coroutine flips Opened at its start, then
 * rotates Root over about half a second. It writes only the X angle, so Y and Z stay at zero.
 */
using System.Collections;
using UnityEngine;

public partial class Mailbox : MonoBehaviour
{
    public Transform Root;
    public bool Opened;
    public AudioClip OpenSound, CloseSound;
    public AudioSource Source;
    public float OpenedXAngle, ClosedXAngle;

    public void Use()
    {
        Debug.Log("use mailbox");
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
        
        // t rises by twice the frame time. At 60 fps each step adds about 0.033, so the swing
        // takes roughly 30 frames.
        var t = 0f;
        while (t < 1f)
        {
            Vector3 currentRotation = Root.transform.localRotation.eulerAngles;
            currentRotation.x = Mathf.Lerp(ClosedXAngle, OpenedXAngle, t);
            t += Time.deltaTime * 2f;
            // On the last step the exact end angle is written and the loop exits without yielding,
            // so the lid never stops short of OpenedXAngle.
            if (t >= 1f)
            {
                currentRotation.x = OpenedXAngle;
                Root.transform.localRotation = Quaternion.Euler(currentRotation.x, 0, 0);
            }
            else
            {
                Debug.Log("t");
                Root.transform.localRotation = Quaternion.Euler(currentRotation.x, 0, 0);
                yield return new WaitForEndOfFrame();
            }
        }
    }
    
    private IEnumerator Close()
    {
        Source.clip = CloseSound;
        Source.Play();
        Opened = false;
        
        var t = 0f;
        while (t < 1f)
        {
            Vector3 currentRotation = Root.transform.localRotation.eulerAngles;
            currentRotation.x = Mathf.Lerp(OpenedXAngle, ClosedXAngle, t);
            t += Time.deltaTime * 2f;  //this controls the speed based on change per second - larger values go faster.
            if (t >= 1f)
            {
                currentRotation.x = ClosedXAngle;
                Root.transform.localRotation = Quaternion.Euler(currentRotation.x, 0, 0);
            }
            else
            {
                Root.transform.localRotation = Quaternion.Euler(currentRotation.x, 0, 0);
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
