// Stand-in for NGUI's UITweener: the timing settings and completion callbacks shared by tweens.
using System.Collections.Generic;
using UnityEngine;

public class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseInOut }

    public Method method;
    public float delay;
    public float duration;
    public bool ignoreTimeScale;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
}
