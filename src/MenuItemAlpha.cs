/*
 * Fades a widget's alpha in and out with tweens on its own game object. The object is switched on
 * before a fade-in and switched off once a fade-out ends. Show can also lock menu buttons through
 * MenuGlobals, and startInvisible makes the object hide itself almost at once when the scene
 * starts.
 */
using UnityEngine;

public class MenuItemAlpha : MonoBehaviour
{
    public bool             startInvisible;
 
    void Start()
    {
        if(startInvisible)
        {
            // A 0.01 s fade to zero, followed by OnTweenCompleted, deactivates the object on its
            // first frame with no visible fade.
            TweenAlpha tween             	= TweenAlpha.Begin(gameObject, 0.01f, 0);
            tween.method                    = UITweener.Method.EaseInOut;
            tween.delay                     = 0;
			// At a time scale of 0.9 or below, the tween runs on real time, so fades still finish
			// while the game is slowed or paused.
			tween.ignoreTimeScale			= Time.timeScale <= 0.9f;
            
            tween.onFinished.Clear();
            tween.onFinished.Add(new EventDelegate(OnTweenCompleted));
        }
    }

    public void Show(float delay, bool blockButtons)
    {
        gameObject.SetActive(true);
        
        if(blockButtons)
            MenuGlobals.BlockButtons();
        
        // tween alpha
        TweenAlpha tween                = TweenAlpha.Begin(gameObject, MenuGlobals.animationDuration, 1);
        tween.method                    = UITweener.Method.EaseInOut;
        tween.delay                     = delay;
		tween.ignoreTimeScale			= Time.timeScale <= 0.9f;
        
        // TweenAlpha.Begin reuses the tween already on this object, so clearing here drops any
        // deactivate callback left by an earlier Hide. Without this, the object would switch off
        // right after fading in.
        tween.onFinished.Clear();
    }

    public void ShowImmediately()
    {
        gameObject.SetActive(true);
        
        // tween alpha
        TweenAlpha tween                = TweenAlpha.Begin(gameObject, 0.01f, 1);
        tween.method                    = UITweener.Method.Linear;
        tween.delay                     = 0;
		tween.ignoreTimeScale			= Time.timeScale <= 0.9f;
        
        tween.onFinished.Clear();
    }
    
    public void Hide(float delay)
    {
        // tween alpha
        TweenAlpha tween                = TweenAlpha.Begin(gameObject, MenuGlobals.animationDuration, 0);
        tween.method                    = UITweener.Method.EaseInOut;
        tween.delay                     = delay;
		tween.ignoreTimeScale			= Time.timeScale <= 0.9f;
		
        tween.onFinished.Clear();
        tween.onFinished.Add(new EventDelegate(OnTweenCompleted));
    }

    void OnTweenCompleted()
    {
        gameObject.SetActive(false);
    }
}
