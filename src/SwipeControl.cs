/*
 * Turns one press and release of the primary mouse button into at most one swipe event, based on
 * the direction of the normalized drag. A direction counts when the other component lies strictly
 * between -0.5 and 0.5, which means within 30° of that axis. For example, a drag of (30, 100)
 * normalizes to about (0.29, 0.96) and fires SwipeUp, while a 45° drag of (0.71, 0.71) fires
 * nothing.
 */
using UnityEngine;
using UnityEngine.Events;

public class SwipeControl : MonoBehaviour 
{
	public UnityEvent SwipeLeft;
    public UnityEvent SwipeRight;
    public UnityEvent SwipeUp;
    public UnityEvent SwipeDown;
	private Vector2 firstPressPos;
	private Vector2 secondPressPos;
	private Vector2 currentSwipe;
	public bool Left;
	public bool Right;
	public bool Up;
	public bool Down;
    public bool isDetecting = true;
	
	void Update ()
	{
        if (isDetecting)
        {
            if (Input.GetMouseButtonDown(0))
            {
                firstPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            }

            if (Input.GetMouseButtonUp(0))
            {
                secondPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

                currentSwipe = new Vector2(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);

                // A release without movement leaves the zero vector, and each test below needs a
                // nonzero component, so no event fires.
                currentSwipe.Normalize();

                // GetPersistentEventCount counts only listeners set in the Inspector, so an event
                // whose listeners were added only from code never fires.
                if (currentSwipe.y > 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f && Up && SwipeUp.GetPersistentEventCount() > 0)
                {
                    SwipeUp.Invoke();
                    //SwipeUp
                }

                if (currentSwipe.y < 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f && Down && SwipeDown.GetPersistentEventCount() > 0)
                {
                    SwipeDown.Invoke();
                    //SwipeDown
                }

                if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f && Left && SwipeLeft.GetPersistentEventCount() > 0)
                {
                    SwipeLeft.Invoke();
                    //SwipeLeft
                }

                if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f && Right && SwipeRight.GetPersistentEventCount() > 0)
                {
                    SwipeRight.Invoke();
                    //SwipeRight
                }
            }
        }//if detected
    }//update
}//class
