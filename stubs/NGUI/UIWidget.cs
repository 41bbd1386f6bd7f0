// Stand-in for NGUI's UIWidget: a drawable UI element with a colour; alpha is the colour's alpha.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }
}
