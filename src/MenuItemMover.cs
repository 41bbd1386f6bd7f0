/*
 * Slides its own transform between an inside spot and an outside spot. The inside spot is the
 * local position the transform has on its first frame. The outside spot is pushed off one side of
 * the screen, chosen by screenOrientation. The public isInside flag drives the slide every frame.
 * The offset is 500 units horizontally or 200 vertically unless custom values are enabled.
 * Movement is scaled each frame by MainManager.SmartRealTime, and the state field reports Inside,
 * Moving or Outside so other code can tell when a slide has finished.
 */
using UnityEngine;

public class MenuItemMover : MonoBehaviour
{   
    /// <summary>
    /// Each frame the item moves moveSpeed times MainManager.SmartRealTime along one axis.
    /// </summary>
    public float            moveSpeed             	= 5;
    public bool             startOutside;
    public ScreenOrientation screenOrientation;
    /// <summary>
    /// When set, Start replaces the default 500 and 200 offsets with customMoveHorizontal and
    /// customMoveVertical.
    /// </summary>
    public bool             hasCustomMovement;
    public float            customMoveHorizontal = 500;
    public float            customMoveVertical   = 200;
    
    [HideInInspector]
    public bool             isInside             	= true;
    
    private Transform       trans;
    private bool            isInitialized;
    private Vector3         startPosition           = Vector3.zero;
    private Vector3         moveUpVec               = new Vector3(0, 200, 0);
    private Vector3         moveRightVec            = new Vector3(500, 0, 0);
    private Vector3         upVec                   = new Vector3(0, 1, 0);
    private Vector3         rightVec                = new Vector3(1, 0, 0);
    [HideInInspector]
    public MenuItemMoveState     state;
    
    void Start()
    {
        trans           = transform;
        
        if(hasCustomMovement)
        {
            // This runs in Start, before Update first reads these vectors to place the item
            // outside.
            moveUpVec.y     = customMoveVertical;
            moveRightVec.x  = customMoveHorizontal;
        }
    }

    void Update()
    {
        // The home position is captured here rather than in Start, so it includes any layout done
        // before the first frame update.
        if(isInitialized == false)
        {
            startPosition   = trans.localPosition;

            // With the default offsets, Left starts the item at home x minus 500, Right at plus
            // 500, Top 200 above home and Bottom 200 below.
            if(startOutside)
            {
                switch(screenOrientation)
                {
                    case ScreenOrientation.Left:
                        trans.localPosition    = startPosition - moveRightVec;
                        break;
                    case ScreenOrientation.Right:
                        trans.localPosition    = startPosition + moveRightVec;
                        break;
                    case ScreenOrientation.Top:
                        trans.localPosition    = startPosition + moveUpVec;
                        break;
                    case ScreenOrientation.Bottom:
                        trans.localPosition    = startPosition - moveUpVec;
                        break;
                }
                
                // Marks the item as already outside so the outward branch below does not move it
                // again. If isInside is still true, it starts sliding in on this same frame.
                state = MenuItemMoveState.Outside;
            }
            
            isInitialized   = true;
        }

        // Flipping isInside at any time reverses direction, and a slide already under way
        // continues from wherever the item currently is.
        if(isInside)
        {
            if(state != MenuItemMoveState.Inside)
            {
                state   = MenuItemMoveState.Moving;
                
                switch(screenOrientation)
                {
                    case ScreenOrientation.Left:
                        // Moves right toward home. Once x reaches or passes home, the position
                        // snaps exactly to home, so a long frame step never leaves the item past
                        // it.
                        trans.Translate(rightVec * moveSpeed * MainManager.SmartRealTime);
                        if(trans.localPosition.x >= startPosition.x)    
                        {
                            trans.localPosition = startPosition;
                            state               = MenuItemMoveState.Inside;
                        }
                        break;
                    case ScreenOrientation.Right:
                        trans.Translate(-rightVec * moveSpeed * MainManager.SmartRealTime);
                        if(trans.localPosition.x <= startPosition.x)    
                        {
                            trans.localPosition = startPosition;
                            state               = MenuItemMoveState.Inside;
                        }
                        break;
                    case ScreenOrientation.Top:
                        trans.Translate(-upVec * moveSpeed * MainManager.SmartRealTime);
                        if(trans.localPosition.y <= startPosition.y)    
                        {
                            trans.localPosition = startPosition;
                            state               = MenuItemMoveState.Inside;
                        }
                        break;
                    case ScreenOrientation.Bottom:
                        trans.Translate(upVec * moveSpeed * MainManager.SmartRealTime);
                        if(trans.localPosition.y >= startPosition.y)    
                        {
                            trans.localPosition = startPosition;
                            state               = MenuItemMoveState.Inside;
                        }
                        break;
                }
            }
        }
        else
        {
            if(state != MenuItemMoveState.Outside)
            {
                state   = MenuItemMoveState.Moving;
                
                switch(screenOrientation)
                {
                    case ScreenOrientation.Left:
                        trans.Translate(-rightVec * moveSpeed * MainManager.SmartRealTime);
                        // The outside target for Left is home minus the horizontal offset. For
                        // example, with home x 0 and the default offset, the item stops and snaps
                        // at x -500.
                        if(trans.localPosition.x <= startPosition.x - moveRightVec.x)
                        {
                            trans.localPosition = startPosition - moveRightVec;
                            state               = MenuItemMoveState.Outside;
                        }
                        break;
                    case ScreenOrientation.Right:
                        trans.Translate(rightVec * moveSpeed * MainManager.SmartRealTime);
                        if(trans.localPosition.x >= startPosition.x + moveRightVec.x)
                        {
                            trans.localPosition = startPosition + moveRightVec;
                            state               = MenuItemMoveState.Outside;
                        }
                        break;
                    case ScreenOrientation.Top:
                        // Top leaves upward until y reaches home y plus the vertical offset, which
                        // is 200 above home by default, and then snaps there.
                        trans.Translate(upVec * moveSpeed * MainManager.SmartRealTime);
                        if(trans.localPosition.y >= startPosition.y + moveUpVec.y)
                        {
                            trans.localPosition = startPosition + moveUpVec;
                            state               = MenuItemMoveState.Outside;
                        }
                        break;
                    case ScreenOrientation.Bottom:
                        trans.Translate(-upVec * moveSpeed * MainManager.SmartRealTime);
                        if(trans.localPosition.y <= startPosition.y - moveUpVec.y)
                        {
                            trans.localPosition = startPosition - moveUpVec;
                            state               = MenuItemMoveState.Outside;
                        }
                        break;
                }
            }
        }
    }
}
