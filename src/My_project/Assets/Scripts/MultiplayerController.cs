/// <summary>
/// Steers from a networked player's input, negated unless that player is the host, and always
/// reports 0 for jump.
/// </summary>
public class MultiplayerController : ICarController {

    private Multiplayer _multiplayer;

    public MultiplayerController(Multiplayer multiplayer) {
        _multiplayer = multiplayer;
    }

    public float GetControl() {
        return _multiplayer == MyNetworkManager.HostPlayer ? _multiplayer.input : -_multiplayer.input;
    }

    public float GetJump(GameUI ui) {
        return 0f;
    }

    public void Destroy() {
    }
}
