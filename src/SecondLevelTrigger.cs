/*
 * Loads the scene "pre Location2" when an object whose name equals TriggerOnBrinningGameObjectName
 * enters this trigger.
 */
using UnityEngine;

public partial class SecondLevelTrigger : MonoBehaviour {
    public string TriggerOnBrinningGameObjectName;

    void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.name == TriggerOnBrinningGameObjectName)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("pre Location2");
        }
    }
}
