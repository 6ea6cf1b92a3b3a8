/*
 * Loads the scene named by SceneToLoad when an object named TriggerOnBrinningGameObjectName enters
 * this trigger.
 */
using UnityEngine;

public partial class ThirdLevelTrigger : MonoBehaviour {
    public string TriggerOnBrinningGameObjectName;
    public string SceneToLoad;

    void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.name == TriggerOnBrinningGameObjectName)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(SceneToLoad);
        }
    }
}
