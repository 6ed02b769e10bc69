/// <summary>
/// Per-frame input source for a car: steering, jump, and cleanup.
/// </summary>
public interface ICarController {
    float GetControl();
    float GetJump(GameUI ui);
    void Destroy();
}
