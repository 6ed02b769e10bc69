/// <summary>
/// Navigation contract for menu screens: step back one screen, or advance to a named menu.
/// </summary>
public interface IMenuScreen
{
    void TransitionToPreviousScreen();

    void TransitionToNextScreen(Utils.Menus menu);
}
