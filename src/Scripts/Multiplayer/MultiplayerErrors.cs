/// <summary>
/// Why a multiplayer session ended; MyNetworkManager sets OpponentLeft.
/// </summary>
public enum MultiplayerErrors
{
	None,
	OpponentLeft
}
