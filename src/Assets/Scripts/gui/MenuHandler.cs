/*
 * Keeps a stack of menu screens taken from the screens array: the top is the visible one,
 * TransitionToNextScreen pushes and TransitionToPreviousScreen pops, and each change exits the old
 * top and enters the new one. On Start it builds the stack from GameManager's initialMenuOrder,
 * resets that list to just Main, hides every screen but the top, and may show an info popup when
 * the network opponent left. Popups are found by type and shown, optionally hiding the others.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuHandler : MonoBehaviour
{
    public MenuScreenBase[] screens;
    public Popup[] popups;

    private readonly List<MenuScreenBase> _stack = new List<MenuScreenBase>();

    private MenuScreenBase Current
    {
        // Top of the stack, or null while it is empty.
        get { return _stack.Count > 0 ? _stack[_stack.Count - 1] : null; }
    }

    private void Start()
    {
        EnterInitialMenus();
        // Only when the opponent left and this player did not disconnect; clearing the error first
        // keeps the popup from showing again on the next Start.
        if (MyNetworkManager.disconnectionInfo.error == MultiplayerErrors.OpponentLeft && !MyNetworkManager.disconnectionInfo.disconnectedMyself)
        {
            MyNetworkManager.disconnectionInfo.error = MultiplayerErrors.None;
            Popup popup = GetPopup(Utils.Popups.Info);
            // Only title and description are set: the empty extra text hides that line, the empty
            // button text keeps the button's own label, and the single button just hides the
            // popup.
            popup.Init(LocalizationManager.Instance.GetString("sorry"), LocalizationManager.Instance.GetString("opponent_left"), string.Empty,
                string.Empty, string.Empty, null, new Vector2(), popup.Hide);
            ShowPopup(popup, false);
        }
    }

    private void EnterInitialMenus()
    {
        List<Utils.Menus> order = GameManager.Instance.initialMenuOrder;
        foreach (Utils.Menus menu in order)
        {
            MenuScreenBase screen = FindScreen(menu);
            // Only a repeat of the current top is skipped, so an order of Main, Main, CarSelection
            // pushes two screens.
            if (screen != null && screen != Current)
            {
                _stack.Add(screen);
            }
        }
        // The shared list is reset so a later start of this menu opens on Main unless the list is
        // refilled first.
        order.Clear();
        order.Add(Utils.Menus.Main);

        foreach (MenuScreenBase screen in screens)
        {
            if (screen != Current)
            {
                screen.Hide();
            }
        }
        if (Current != null)
        {
            // Only the top is entered; the screens below stay hidden until popped back to.
            Enter(Current);
        }
    }

    public void TransitionToNextScreen(Utils.Menus menu)
    {
        MenuScreenBase screen = FindScreen(menu);
        // Unknown menus and the already visible screen are ignored, so a repeated click does not
        // stack the same screen twice.
        if (screen == null || screen == Current)
        {
            return;
        }
        if (Current != null)
        {
            Exit(Current);
        }
        _stack.Add(screen);
        Enter(screen);
    }

    public void TransitionToPreviousScreen()
    {
        // The bottom screen is never popped, so going back from the first screen does nothing.
        if (_stack.Count < 2)
        {
            return;
        }
        MenuScreenBase screen = Current;
        _stack.RemoveAt(_stack.Count - 1);
        // The old top is hidden before the new top runs its enter hooks.
        Exit(screen);
        Enter(Current);
    }

    public Popup GetPopup(Utils.Popups type)
    {
        foreach (Popup popup in popups)
        {
            if (popup.popupType == type)
            {
                return popup;
            }
        }
        // Returns null when no popup in the array has this type.
        Debug.LogError("MenuHandler: no popup for " + type);
        return null;
    }

    public void ShowPopup(Popup popup, bool keepOthers)
    {
        if (!keepOthers)
        {
            foreach (Popup other in popups)
            {
                if (other != popup)
                {
                    other.Hide();
                }
            }
        }
        popup.gameObject.SetActive(true);
    }

    private MenuScreenBase FindScreen(Utils.Menus menu)
    {
        // A Casino request opens the IAPShop screen.
        if (menu == Utils.Menus.Casino)
        {
            menu = Utils.Menus.IAPShop;
        }
        foreach (MenuScreenBase screen in screens)
        {
            if (screen.menuType == menu)
            {
                return screen;
            }
        }
        Debug.Log("MenuHandler: no screen for " + menu);
        return null;
    }

    private void Enter(MenuScreenBase screen)
    {
        // Order matters: WillEnterMenu runs while the screen is still inactive, DidEnterMenu after
        // it is shown.
        screen.WillEnterMenu();
        screen.Show();
        screen.DidEnterMenu();
    }

    private void Exit(MenuScreenBase screen)
    {
        screen.Hide();
        screen.DidExitMenu();
    }
}
