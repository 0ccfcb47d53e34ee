/*
 * Classifies each press and release of mouse button 0 as an up, down, left or right swipe from the
 * vector between the two points, and leaves the result in CurrentSwipeDirection for other
 * components to read. A release nearer than MinimumSwipeLength sets None; InputControls clears the
 * direction every frame after acting on it.
 */
using UnityEngine;

sealed class SwipeManager : MonoBehaviour
{
    private static SwipeManager instance;

    internal enum SwipeDirections { None, Up, Down, Left, Right }

    private Vector2 firstTouchPos;
    private Vector2 lastTouchPos;
    private Vector2 currentSwipe;

    /// <summary>
    /// Divisor of the screen height: on a 1080-pixel screen a value of 6 needs a 180-pixel swipe. A
    /// value of 0 gives an infinite minimum, so every release reads as None.
    /// </summary>
    [SerializeField]
    private float swipeScreenArea;
    [SerializeField]
    private SwipeDirections currentSwipeDirection;

    /// <summary>
    /// Returns the cached component, otherwise the first one found, otherwise a fresh one on a new
    /// GameObject.
    /// </summary>
    internal static SwipeManager Instance
    {
        get
        {
            if (instance != null)
                return instance;

            instance = FindObjectOfType(typeof(SwipeManager)) as SwipeManager;

            if (instance != null)
                return instance;

            GameObject go = new GameObject("SwipeManager");
            instance = go.AddComponent<SwipeManager>();
            return instance;
        }
    }

    internal float SwipeScreenArea
    {
        get { return swipeScreenArea; }
        set { swipeScreenArea = value; }
    }
    internal SwipeDirections CurrentSwipeDirection
    {
        get { return currentSwipeDirection; }
        set { currentSwipeDirection = value; }
    }
    internal float MinimumSwipeLength { get; set; }

    private void Awake()
    {
        Initialize();
    }

    private void Update()
    {
        UpdateSwipeDirection();
    }

    /// <summary>
    /// Computed once in Awake; later changes to SwipeScreenArea or the screen size do not update
    /// it.
    /// </summary>
    private void Initialize()
    {
        MinimumSwipeLength = Screen.height / SwipeScreenArea;
    }

    private void UpdateSwipeDirection()
    {
        if (Input.GetMouseButtonDown(0))
        {
            firstTouchPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }

        if (Input.GetMouseButtonUp(0))
        {
            lastTouchPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

            currentSwipe = new Vector2(lastTouchPos.x - firstTouchPos.x,
                lastTouchPos.y - firstTouchPos.y);

            if (currentSwipe.magnitude < MinimumSwipeLength)
            {
                CurrentSwipeDirection = SwipeDirections.None;
                return;
            }

            // After normalizing, |x| < 0.5 means within 30 degrees of vertical and |y| < 0.5
            // within 30 degrees of horizontal. A diagonal such as (0.707, 0.707) matches no branch
            // and leaves the previous direction unchanged.
            currentSwipe.Normalize();

            if (currentSwipe.y > 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f)
            {
                CurrentSwipeDirection = SwipeDirections.Up;
            }
            else if (currentSwipe.y < 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f)
            {
                CurrentSwipeDirection = SwipeDirections.Down;
            }
            else if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
            {
                CurrentSwipeDirection = SwipeDirections.Left;
            }
            else if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
            {
                CurrentSwipeDirection = SwipeDirections.Right;
            }
        }
    }

    /// <summary>
    /// Clears the stored points as well as the direction, so a release without a new press is
    /// measured from the origin.
    /// </summary>
    internal void ResetSwipeDirection()
    {
        firstTouchPos = Vector2.zero;
        lastTouchPos = Vector2.zero;
        currentSwipe = Vector2.zero;

        CurrentSwipeDirection = SwipeDirections.None;
    }
}
