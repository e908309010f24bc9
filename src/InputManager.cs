/*
 * Wraps the Input System touch actions and turns a primary contact's start and end into static
 * events. Each event carries the touch point, converted through Utils.ScreenToWorld, and its time.
 * The controls object is static, so other scripts can read the current position through
 * PrimaryPosition once Awake has run.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs ahead of default-order scripts, so playerControls and the camera exist before their
/// OnEnable and Start.
/// </summary>
[DefaultExecutionOrder(-1)]
public class InputManager : MonoBehaviour
{
    public static PlayerControls playerControls;

    //Required When Using Screen Position Methods.
    private static Camera mainCamera;

    //Fires During Either Swipe And Afterwards.
    public delegate void StartTouch(Vector2 position, float time);
    public static event StartTouch OnStartTouch;

    //Only Fires After Swipe Or Full Swipe.
    public delegate void EndTouch(Vector2 position, float time);
    public static event EndTouch OnEndTouch;

    private void Awake(){
        playerControls = new PlayerControls();

        // Camera.main is read once here, so a later change of main camera is not picked up.
        mainCamera = Camera.main;
    }

    private void OnEnable() {
        playerControls.Enable();
    }

    private void OnDisable() {
        playerControls.Disable();
    }
    // Start is called before the first frame update
    void Start()
    {
        playerControls.Touch.PrimaryContact.started += ctx => StartTouchPrimary(ctx);
        playerControls.Touch.PrimaryContact.canceled += ctx => EndTouchPrimary(ctx);
    }

    private void StartTouchPrimary(InputAction.CallbackContext context) {
        if (OnStartTouch != null) {
            // The start event carries the time the contact began; the end event carries the time
            // it was released.
            OnStartTouch (Utils.ScreenToWorld(mainCamera, playerControls.Touch.PrimaryPosition.ReadValue<Vector2>()), (float) context.startTime);
        }
    }
    private void EndTouchPrimary(InputAction.CallbackContext context) {
        if (OnEndTouch != null) {
            OnEndTouch (Utils.ScreenToWorld(mainCamera, playerControls.Touch.PrimaryPosition.ReadValue<Vector2>()), (float) context.time);
        }
    }

    public static Vector2 PrimaryPosition() {
        return Utils.ScreenToWorld(mainCamera, playerControls.Touch.PrimaryPosition.ReadValue<Vector2>());
    }
}
