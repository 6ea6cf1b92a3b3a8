/*
 * Runs a list of timed actions set up in the inspector. In Awake, each entry is scheduled to
 * activate, deactivate or destroy its target, or to reload the active scene, once its delay in
 * seconds has passed. Every entry is scheduled at the same moment, so each delay counts from Awake
 * and not from the previous entry. Activate, Deactivate and ReloadLevel run as coroutines on this
 * component. Destroy instead uses Unity's built-in delayed destroy.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityStandardAssets.Utility
{
    public partial class TimedObjectActivator : MonoBehaviour
    {
        public enum Action { Activate, Deactivate, Destroy, ReloadLevel }

        /// <summary>
        /// Awake walks the inner entries array; an empty array schedules nothing.
        /// </summary>
        public Entries entries = new Entries();

        private void Awake()
        {
            // activate the listed objects
            foreach (var entry in entries.entries)
            {
                // Entries are handled independently, so several entries can target the same object
                // and their delays alone decide the order.
                switch (entry.action)
                {
                    case Action.Activate:
                        StartCoroutine(Activate(entry));
                        break;
                    case Action.Deactivate:
                        StartCoroutine(Deactivate(entry));
                        break;
                    case Action.Destroy:
                        // A delayed Destroy is queued by the engine and does not need this
                        // component to keep running, unlike the coroutine cases.
                        Destroy(entry.target, entry.delay);
                        break;
                    case Action.ReloadLevel:
                        StartCoroutine(ReloadLevel(entry));
                        break;
                }
            }
        }


        private IEnumerator Activate(Entry entry)
        {
            // wait for the given time
            yield return new WaitForSeconds(entry.delay);

            // activate the object
            entry.target.gameObject.SetActive(true);
        }

        private IEnumerator Deactivate(Entry entry)
        {
            // wait for the given time
            yield return new WaitForSeconds(entry.delay);

            // deactivate the object
            entry.target.gameObject.SetActive(false);
        }

        private IEnumerator ReloadLevel(Entry entry)
        {
            // wait for the given time
            yield return new WaitForSeconds(entry.delay);

            // reload the level
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        // a class for allowing the
        // timed activation/deactivation
        // of multiple objects
        [System.Serializable]
        public partial class Entry
        {
            public GameObject target;
            public Action action;
            public float delay;
        }


        [System.Serializable]
        public partial class Entries
        {
            public Entry[] entries;
        }
    }
}
