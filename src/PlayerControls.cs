/*
 * The game's input actions, as the engine generates them from the input actions asset: the Touch map
 * holds the primary contact (a button) and its screen position, and the MoveWithKeyboard map holds
 * the Move vector that the WASD and arrow keys give.
 */
using UnityEngine.InputSystem;

public class PlayerControls
{
    public TouchActions Touch = new TouchActions();
    public MoveWithKeyboardActions MoveWithKeyboard = new MoveWithKeyboardActions();

    public class TouchActions
    {
        public InputAction PrimaryContact = new InputAction();
        public InputAction PrimaryPosition = new InputAction();
    }

    public class MoveWithKeyboardActions
    {
        public InputAction Move = new InputAction();
    }

    public void Enable()
    {
        Touch.PrimaryContact.Enable();
        Touch.PrimaryPosition.Enable();
        MoveWithKeyboard.Move.Enable();
    }

    public void Disable()
    {
        Touch.PrimaryContact.Disable();
        Touch.PrimaryPosition.Disable();
        MoveWithKeyboard.Move.Disable();
    }
}
