/*
 * Turns touch swipes and held keyboard movement into one static OnSwiped event carrying an up,
 * down, left or right direction. Touch start and end positions and times come from InputManager's
 * events. Keyboard input is polled each frame while the Move action is held. Both paths go through
 * SwipeDirection, which stores the last direction sent.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class SwipeDetection : MonoBehaviour
{
    [SerializeField] private float minimumDistance = .2f;
    [SerializeField] private float maxTime = 1f;
    [SerializeField, Range(0f, 1f)] private float directionThreshold = 0.9f;

    private bool isMoving;
    private Vector2 startPosition;
    private float startTime;
    private Vector2 endPosition;
    private float endTime;
    private Vector2 currentDirection;

    public enum Directions
    {
        UP,
        DOWN,
        LEFT,
        RIGHT
    }

    public delegate void Swiped(Directions Direction);

    public static event Swiped OnSwiped;

    private void OnEnable()
    {
        InputManager.OnStartTouch += SwipeStart;
        InputManager.OnEndTouch += SwipeEnd;
        InputManager.playerControls.MoveWithKeyboard.Move.started += MoveStarted;
        InputManager.playerControls.MoveWithKeyboard.Move.canceled += MoveCanceled;
    }

    private void OnDisable()
    {
        InputManager.OnStartTouch -= SwipeStart;
        InputManager.OnEndTouch -= SwipeEnd;
        InputManager.playerControls.MoveWithKeyboard.Move.started -= MoveStarted;
        InputManager.playerControls.MoveWithKeyboard.Move.canceled -= MoveCanceled;
    }

    private void MoveStarted(InputAction.CallbackContext ctx)
    {
        isMoving = true;
    }

    private void MoveCanceled(InputAction.CallbackContext ctx)
    {
        isMoving = false;
    }

    private void SwipeStart(Vector2 position, float time)
    {
        startPosition = position;
        startTime = time;
    }

    private void SwipeEnd(Vector2 position, float time)
    {
        endPosition = position;
        endTime = time;
        DetectSwipe();
    }

    private void DetectSwipe()
    {
        // A swipe counts only if it covers at least minimumDistance and lasts at most maxTime,
        // e.g. 0.2 units within 1 second by default.
        if (Vector3.Distance(startPosition, endPosition) >= minimumDistance && endTime - startTime <= maxTime)
        {
            Debug.DrawLine(startPosition, endPosition, Color.red, 5f);

            Vector2 direction2D = (endPosition - startPosition).normalized;

            SwipeDirection(direction2D);
        }
    }

    private void Update()
    {
        if (isMoving)
        {
            // Rounds the held input to whole numbers and sends a direction only when it differs
            // from the last one, so holding a key fires once; x is checked first, so (1, 1) gives
            // right.
            Vector2 moveValueRounded = Vector2Int.RoundToInt(InputManager.playerControls.MoveWithKeyboard.Move.ReadValue<Vector2>());
            if (moveValueRounded.x == 1 && currentDirection != Vector2.right) SwipeDirection(Vector2.right);
            else if (moveValueRounded.x == -1 && currentDirection != Vector2.left) SwipeDirection(Vector2.left);
            else if (moveValueRounded.y == 1 && currentDirection != Vector2.up) SwipeDirection(Vector2.up);
            else if (moveValueRounded.y == -1 && currentDirection != Vector2.down) SwipeDirection(Vector2.down);
        }
    }

    private void SwipeDirection(Vector2 direction)
    {
        // Set before the checks, so even a swipe that sends nothing is remembered.
        currentDirection = direction;
        // A direction is sent only if its dot product with an axis exceeds directionThreshold; at
        // 0.9 that is within about 26 degrees, so a diagonal like (0.71, 0.71), giving 0.71, sends
        // nothing.
        if (Vector2.Dot(Vector2.up, direction) > directionThreshold) OnSwiped(Directions.UP);
        else if (Vector2.Dot(Vector2.down, direction) > directionThreshold) OnSwiped(Directions.DOWN);
        else if (Vector2.Dot(Vector2.left, direction) > directionThreshold) OnSwiped(Directions.LEFT);
        else if (Vector2.Dot(Vector2.right, direction) > directionThreshold) OnSwiped(Directions.RIGHT);
    }

}
