/*
 * Base for the screens MenuHandler drives: Show and Hide toggle the GameObject, the enter and exit
 * hooks are empty for subclasses to override, and navigation requests go to the MenuHandler found
 * among the parents.
 */
using UnityEngine;

public class MenuScreenBase : MonoBehaviour, IMenuScreen
{
    public Utils.Menus menuType;

    protected GameManager _gman;

    protected MenuHandler MenuHandlerScript
    {
        // Looked up on every access, so the screen must sit under a MenuHandler in the hierarchy.
        get { return GetComponentInParent<MenuHandler>(); }
    }

    protected virtual void Awake()
    {
        _gman = GameManager.Instance;
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    public virtual void WillEnterMenu()
    {
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void DidEnterMenu()
    {
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    public virtual void DidExitMenu()
    {
    }

    public virtual void TransitionToPreviousScreen()
    {
        MenuHandlerScript.TransitionToPreviousScreen();
    }

    public void TransitionToNextScreen(Utils.Menus menu)
    {
        MenuHandlerScript.TransitionToNextScreen(menu);
    }
}
