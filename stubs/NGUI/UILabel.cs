// Stand-in for NGUI's UILabel: a widget holding a text.
using UnityEngine;

public class UILabel : UIWidget
{
    public string text;

    public GameObject cachedGameObject => gameObject;
    public Transform cachedTransform => transform;
}
