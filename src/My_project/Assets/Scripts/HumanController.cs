/*
 * Reads a human player's input from the cross-platform axes HorizontalP<n> and VerticalP<n>, using
 * GetAxis for steering and GetAxisRaw for jumping.
 */
using UnityStandardAssets.CrossPlatformInput;

public class HumanController : ICarController {

    private readonly string _horizontalAxis;
    private readonly string _verticalAxis;

    public HumanController(int player) {
        _horizontalAxis = "HorizontalP" + player;
        _verticalAxis = "VerticalP" + player;
    }

    public float GetControl() {
        return CrossPlatformInputManager.GetAxis(_horizontalAxis);
    }

    public float GetJump(GameUI ui) {
        return CrossPlatformInputManager.GetAxisRaw(_verticalAxis);
    }

    public void Destroy() {
    }
}
