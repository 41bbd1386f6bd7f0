using UnityEngine;
using System.Collections;

/// <summary>
/// Slides a panel in or out through the object's MenuItemMover (or MenuItemMoverOptimized), on real
/// time, so it also moves while the game is paused.
/// </summary>
public class MenuItemTweener : MonoBehaviour
{
    private MenuItemMover           mover;
    private MenuItemMoverOptimized  moverOptimized;
    
    void Awake()
    {
        mover           = GetComponent<MenuItemMover>();
        moverOptimized  = GetComponent<MenuItemMoverOptimized>();
        
        // isInside starts true and is hidden from the inspector, so a panel set to start outside
        // would slide straight in; it waits outside for MoveIn instead.
        if(mover != null)
            mover.isInside          = !mover.startOutside;
        else
            moverOptimized.isInside = !moverOptimized.startOutside;
    }

    public void MoveIn(float delay, bool blockButtons, bool activate)
    {
        if(activate)
            gameObject.SetActive(true);
        
        StartCoroutine(Move(delay, blockButtons, true));
    }

    public void MoveOut(float delay, bool blockButtons)
    {
        StartCoroutine(Move(delay, blockButtons, false));
    }

    IEnumerator Move(float delay, bool blockButtons, bool inside)
    {
        if(blockButtons)
            MenuGlobals.BlockButtons();
        
        float timer = 0;
        while(timer < delay)
        {
            timer += MainManager.SmartRealTime;
            yield return null;
        }
        
        MenuItemMoveState endState  = inside ? MenuItemMoveState.Inside : MenuItemMoveState.Outside;
        
        if(mover != null)
            mover.isInside          = inside;
        else
            moverOptimized.isInside = inside;
        
        // The mover reacts on its next Update, so the end state is checked from the next frame on.
        do
        {
            yield return null;
        }
        while(((mover != null) ? mover.state : moverOptimized.state) != endState);
        
        // Nothing else unblocks the buttons this blocked.
        if(blockButtons)
            MenuGlobals.UnblockButtons();
    }
}
