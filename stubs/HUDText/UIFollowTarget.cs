// Stand-in for HUD Text's UIFollowTarget: keeps a HUD element at its target's position.
using UnityEngine;

public class UIFollowTarget : MonoBehaviour
{
    public Transform target;
    public bool preventEnable;

    void Update()
    {
        if (!preventEnable && target != null)
            transform.position = target.position;
    }
}
