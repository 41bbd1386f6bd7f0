/*
 * Destroys its own game object a set number of seconds after waking, optionally detaching children
 * first.
 */
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class TimedObjectDestructor : MonoBehaviour
    {
        [SerializeField]
        private bool m_DetachChildren;

        [SerializeField]
        private float m_TimeOut = 1f;

        private void Awake()
        {
            Invoke("DestroyNow", m_TimeOut);
        }

        private void DestroyNow()
        {
            if (m_DetachChildren)
            {
                // Detached children become root objects and are not destroyed with this one.
                transform.DetachChildren();
            }
            DestroyObject(gameObject);
        }
    }
}
