// Stand-in for NGUI's UIButton: whether it can be clicked, and the tint of its disabled state.
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
    public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
}
