/*
 * Each use stops or plays the attached AudioSource based on isOn, then flips isOn.
 */
using UnityEngine;

public partial class Television : MonoBehaviour
{
  public bool isOn;
  private AudioSource tvSound;

  private void Awake() {
    tvSound = GetComponent<AudioSource>();
  }
  
  public void Use() {
    if (isOn)
    {
      tvSound.Stop();
    }
    else
    {
      tvSound.Play();
    }

    isOn = !isOn;
  }
}
