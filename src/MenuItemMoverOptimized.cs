/*
 * Slides another object, targetObj, between the local position it has on the first frame and a
 * point pushed off one side of the screen, following the public isInside flag. The movement works
 * the same way as MenuItemMover. In addition, targetObj is turned off whenever it rests outside
 * and turned back on as soon as a slide in begins, so a hidden item is not rendered or updated.
 * Start caches targetObj's transform, so targetObj must be assigned before this component starts.
 */
using UnityEngine;

public class MenuItemMoverOptimized : MonoBehaviour
{   
    /// <summary>
    /// This is the object that gets moved and switched on and off. This component has to live
    /// outside it: if it sat on targetObj, deactivating targetObj would stop this Update, and it
    /// could never bring the object back.
    /// </summary>
    public GameObject       targetObj;
    private Transform       trans;
    
    public bool             startOutside;
    public ScreenOrientation screenOrientation;
    public bool             hasCustomMovement;
    public float            customMoveHorizontal = 500;
    public float            customMoveVertical   = 200;
    
    [HideInInspector]
    public bool             isInside             	= true;
    
    private bool            isInitialized;
    private Vector3         startPosition           = Vector3.zero;
    private Vector3         moveUpVec               = new Vector3(0, 200, 0);
    private Vector3         moveRightVec            = new Vector3(500, 0, 0);
    /// <summary>
    /// Each frame the object moves moveSpeed times MainManager.SmartRealTime along one axis.
    /// </summary>
    public float            moveSpeed               = 5;
    private Vector3         upVec                   = new Vector3(0, 1, 0);
    private Vector3         rightVec                = new Vector3(1, 0, 0);

    [HideInInspector]
    public MenuItemMoveState     state;
    
    void Start()
    {
        trans           = targetObj.transform;
        
        if(hasCustomMovement)
        {
            moveUpVec.y     = customMoveVertical;
            // Applied in Start, so the first Update already places the object using the custom
            // offsets.
            moveRightVec.x  = customMoveHorizontal;
        }
    }

    void Update()
    {
        if(isInitialized == false)
        {
            // Captured on the first Update rather than in Start, so layout done before that frame
            // becomes part of the home position.
            startPosition   = trans.localPosition;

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
                        // With the default offsets, Top starts 200 units above home and Bottom 200
                        // below, while Left and Right start 500 to either side.
                        trans.localPosition    = startPosition + moveUpVec;
                        break;
                    case ScreenOrientation.Bottom:
                        trans.localPosition    = startPosition - moveUpVec;
                        break;
                }
                
                state = MenuItemMoveState.Outside;
                
                // Starts both hidden and inactive; the object is only switched back on once
                // isInside is true.
                targetObj.SetActive(false);
            }
            
            isInitialized   = true;
        }

        if(isInside)
        {
            // Activated before the first step, so the object stays visible for the whole slide in.
            if(state == MenuItemMoveState.Outside)
                targetObj.SetActive(true);
            
            if(state != MenuItemMoveState.Inside)
            {
                state   = MenuItemMoveState.Moving;
                
                switch(screenOrientation)
                {
                    case ScreenOrientation.Left:
                        // Moves toward home until x reaches or passes it, then snaps exactly to
                        // home, so a long frame never leaves the object past the mark.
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
            // Once the state is Outside this block is skipped, so the deactivation below happens
            // only on the frame the slide out ends.
            if(state != MenuItemMoveState.Outside)
            {
                state   = MenuItemMoveState.Moving;
                
                switch(screenOrientation)
                {
                    case ScreenOrientation.Left:
                        trans.Translate(-rightVec * moveSpeed * MainManager.SmartRealTime);
                        // The outside spot for Left is home x minus the horizontal offset. For
                        // example, with home x 100 and the default 500, the object stops and snaps
                        // at -400.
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
                
                // Deactivates only after the object has reached its outside spot, so the whole
                // slide out stays visible.
                if(state == MenuItemMoveState.Outside)
                    targetObj.SetActive(false);
            }
        }
    }
}
