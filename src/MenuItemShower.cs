using UnityEngine;

/// <summary>
/// Fades an item in or out with its MenuItemAlpha and, when it blocked the buttons, unblocks them
/// when the fade ends.
/// </summary>
public class MenuItemShower : MonoBehaviour
{
    public void Show(float delay, bool blockButtons, bool activate)
    {
        // MenuItemAlpha.Show activates the item itself, so activate needs no handling here.
        GetComponent<MenuItemAlpha>().Show(delay, blockButtons);
        
        if(blockButtons)
            UnblockWhenFaded();
    }

    public void Close(float delay, bool blockButtons)
    {
        if(blockButtons)
            MenuGlobals.BlockButtons();
        
        GetComponent<MenuItemAlpha>().Hide(delay);
        
        if(blockButtons)
            UnblockWhenFaded();
    }

    // Added after MenuItemAlpha has cleared onFinished. A callback rather than a coroutine,
    // because Hide deactivates the object at the end, which would stop a coroutine.
    void UnblockWhenFaded()
    {
        GetComponent<TweenAlpha>().onFinished.Add(new EventDelegate(MenuGlobals.UnblockButtons));
    }
}
