/// <summary>
/// Menu screen whose three buttons store the chosen game mode both in GameManager's
/// selectedGameMode and in its match settings, then advance to car selection.
/// </summary>
public class ModeSelectionMenu : MenuScreenBase
{
    public void OnClickFootball()
    {
        SelectMode(Utils.GameMode.Football);
    }

    public void OnClickClassic()
    {
        SelectMode(Utils.GameMode.Classic);
    }

    public void OnClickKoth()
    {
        SelectMode(Utils.GameMode.Koth);
    }

    private void SelectMode(Utils.GameMode mode)
    {
        _gman.selectedGameMode = mode;
        _gman.matchSettings.gameMode = mode;
        TransitionToNextScreen(Utils.Menus.CarSelection);
    }
}
