/*
 * Runs a list of configured actions on target objects after per-entry delays, starting all timers
 * together when the component wakes: activate, deactivate, destroy or reload the current level.
 */
using System;
using System.Collections;
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class TimedObjectActivator : MonoBehaviour
    {
        public enum Action
        {
            Activate,
            Deactivate,
            Destroy,
            ReloadLevel,
            Call
        }

        [Serializable]
        public class Entry
        {
            public GameObject target;

            public Action action;

            /// <summary>
            /// Seconds to wait from Awake before acting.
            /// </summary>
            public float delay;
        }

        [Serializable]
        public class Entries
        {
            public Entry[] entries;
        }

        public Entries entries = new Entries();

        private void Awake()
        {
            // Each entry is scheduled once and independently, so entries sharing a target run on
            // their own timers.
            foreach (Entry entry in entries.entries)
            {
                switch (entry.action)
                {
                    case Action.Activate:
                        StartCoroutine(Activate(entry));
                        break;
                    case Action.Deactivate:
                        StartCoroutine(Deactivate(entry));
                        break;
                    case Action.Destroy:
                        // Uses Unity's delayed Destroy instead of a coroutine.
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
            yield return new WaitForSeconds(entry.delay);
            entry.target.SetActive(true);
        }

        private IEnumerator Deactivate(Entry entry)
        {
            yield return new WaitForSeconds(entry.delay);
            entry.target.SetActive(false);
        }

        private IEnumerator ReloadLevel(Entry entry)
        {
            yield return new WaitForSeconds(entry.delay);
            // Reloads whichever level is loaded when the delay ends.
            Application.LoadLevel(Application.loadedLevel);
        }
    }
}
