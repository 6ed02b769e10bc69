using UnityEngine;

/// <summary>
/// This class is meant to be used as a component for the buttons in the menu.
/// </summary>
public class MenuButton : MonoBehaviour
{

    public bool isBackButton;
    public Utils.Menus targetMenu;
    
    IMenuScreen parentScreen;
    
    void Start()
    {
        parentScreen = GetComponentInParent<IMenuScreen>();

        if(parentScreen == null)
        {
            Debug.LogError("IMenuScreen was not found. One of the MenuButton parents needs to have an IMenuScreen component");
        }
    }

    /// <summary>
    /// Back buttons ignore targetMenu. The parent IMenuScreen is looked up once in Start, so the
    /// button must already sit under one by then.
    /// </summary>
    public void Transition()
    {
        if (isBackButton)
        {
            parentScreen.TransitionToPreviousScreen();
        }
        else
        {
            parentScreen.TransitionToNextScreen(targetMenu);
        }
    }

}
