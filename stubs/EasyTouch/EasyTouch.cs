// Stand-in for EasyTouch: the component reads the engine's mouse input each frame and raises its static events.
// A press that moves is a swipe (On_Swipe each frame it moves, On_SwipeEnd on release); a short press that does
// not is a tap: two within the double-tap time are one On_DoubleTap, and a tap is told as On_SimpleTap only once
// no second tap has come within that time.
using UnityEngine;

public class Gesture
{
    public Vector2 position;
    public Vector2 deltaPosition;
}

public class EasyTouch : MonoBehaviour
{
    public delegate void TouchHandler(Gesture gesture);
    public static event TouchHandler On_SimpleTap;
    public static event TouchHandler On_DoubleTap;
    public static event TouchHandler On_Swipe;
    public static event TouchHandler On_SwipeEnd;

    public float doubleTapTime = 0.3f;
    public float longTapTime = 1f;
    public float swipeTolerance = 5f;

    Vector2 mStart, mLast;
    float mPressTime, mTapTime = -1f;
    bool mSwiping;
    Gesture mPendingTap;

    void Update()
    {
        Vector2 pos = Input.mousePosition;
        if (Input.GetMouseButtonDown(0))
        {
            mStart = mLast = pos;
            mPressTime = Time.time;
            mSwiping = false;
        }
        else if (Input.GetMouseButton(0))
        {
            if (!mSwiping && (pos - mStart).magnitude > swipeTolerance) mSwiping = true;
            if (mSwiping && (pos - mLast).magnitude > 0f)
                Raise(On_Swipe, new Gesture { position = pos, deltaPosition = pos - mLast });
            mLast = pos;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (mSwiping)
                Raise(On_SwipeEnd, new Gesture { position = pos, deltaPosition = pos - mLast });
            else if (Time.time - mPressTime < longTapTime)
            {
                if (mPendingTap != null && Time.time - mTapTime <= doubleTapTime)
                {
                    mPendingTap = null;
                    Raise(On_DoubleTap, new Gesture { position = pos });
                }
                else
                {
                    mPendingTap = new Gesture { position = pos };
                    mTapTime = Time.time;
                }
            }
            mSwiping = false;
        }
        if (mPendingTap != null && Time.time - mTapTime > doubleTapTime)
        {
            Gesture tap = mPendingTap;
            mPendingTap = null;
            Raise(On_SimpleTap, tap);
        }
    }

    static void Raise(TouchHandler handler, Gesture gesture)
    {
        if (handler != null) handler(gesture);
    }
}
