// Stand-in for Realistic Car Controller's RCCCarControllerV2: the car's speed, set by the host (car physics is the host's).
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
    public float speed;
}
