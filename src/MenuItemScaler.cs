/*
 * Grows an item toward bigScale after a delay and can fade it at the same time, optionally showing
 * it first and holding the menu buttons blocked while it runs. Time is counted with
 * MainManager.SmartRealTime and the alpha tween ignores time scale, so the effect plays even while
 * Time.timeScale is 0. Buttons blocked in ScaleToBig are unblocked only when the coroutine reaches
 * its end.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Grows an item to bigScale over one animation length of real time, fading it as alphaTweenType
/// says (the countdown's "GO!" grows and fades out).
/// </summary>
public class MenuItemScaler : MonoBehaviour
{
    public float            bigScale                = 2;

    public void ScaleToBig(float delay, bool blockButtons, bool activate, AlphaTweenType alphaTweenType)
    {
        if(activate)
            gameObject.SetActive(true);
        
        if(blockButtons)
            MenuGlobals.BlockButtons();
        
        StartCoroutine(Scale(delay, blockButtons, alphaTweenType));
    }

    IEnumerator Scale(float delay, bool blockButtons, AlphaTweenType alphaTweenType)
    {
        float timer = 0;
        while(timer < delay)
        {
            // The delay loop adds the time before each yield, so a delay of 0 skips the wait
            // entirely.
            timer += MainManager.SmartRealTime;
            yield return null;
        }
        
        if(alphaTweenType != AlphaTweenType.None)
        {
            // The fade lasts the same animationDuration as the growth, so both finish together.
            TweenAlpha tween        = TweenAlpha.Begin(gameObject, MenuGlobals.animationDuration, (alphaTweenType == AlphaTweenType.ToOne) ? 1 : 0);
            tween.ignoreTimeScale   = true;
        }
        
        Vector3 startScale  = transform.localScale;
        Vector3 endScale    = Vector3.one * bigScale;
        timer = 0;
        while(timer < MenuGlobals.animationDuration)
        {
            // Here the yield comes first, so the scale starts changing a frame later; Mathf.Min
            // caps the blend at 1, so the last frame lands exactly on bigScale.
            yield return null;
            timer += MainManager.SmartRealTime;
            transform.localScale = Vector3.Lerp(startScale, endScale, Mathf.Min(1, timer / MenuGlobals.animationDuration));
        }
        
        if(blockButtons)
            MenuGlobals.UnblockButtons();
    }
}
