// Stand-in for NGUI's UISlider: a bar showing a value from 0 to 1.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    public float value;
}
