/*
 * Main-menu button handlers: a global mute toggle, and scene loading by build index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public partial class MenuController : MonoBehaviour
{
    public Sprite soundEnabledSprite, soundDisabledSprite;
    private bool isSoundEnabled = true;

    public void OnSoundClick(Button soundButton)
    {
        isSoundEnabled = !isSoundEnabled;
        // AudioListener.volume is global, so muting affects every scene until it is toggled back;
        // the sprite shows the new state.
        AudioListener.volume = isSoundEnabled ? 1f : 0f;
        soundButton.GetComponent<Image>().sprite = !isSoundEnabled ? soundDisabledSprite : soundEnabledSprite;
    }

    public void NewGame(int sceneNumber) 
    {
        SceneManager.LoadScene(sceneNumber);
    }
}
