// Stand-in for NGUI's TweenAlpha: fades the object's widget alpha over time, then runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public class TweenAlpha : UITweener
{
    float from;
    float to;
    float timer;
    float storedAlpha = 1f;

    // The alpha of the object's widget, or this tween's own value when there is no widget.
    float value
    {
        get
        {
            UIWidget widget = GetComponent<UIWidget>();
            return widget != null ? widget.alpha : storedAlpha;
        }
        set
        {
            storedAlpha = value;
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null)
                widget.alpha = value;
        }
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha tween = go.GetComponent<TweenAlpha>();
        if (tween == null)
            tween = go.AddComponent<TweenAlpha>();
        tween.from = tween.value;
        tween.to = alpha;
        tween.duration = duration;
        tween.timer = 0;
        tween.enabled = true;
        return tween;
    }

    void Update()
    {
        timer += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (timer < delay)
            return;

        float factor = Mathf.Min(1f, (timer - delay) / duration);
        float eased = (method == Method.EaseInOut) ? factor * factor * (3f - 2f * factor) : factor;
        value = Mathf.Lerp(from, to, eased);

        if (factor >= 1f)
        {
            enabled = false;
            foreach (EventDelegate d in new List<EventDelegate>(onFinished))
                d.Execute();
        }
    }
}
