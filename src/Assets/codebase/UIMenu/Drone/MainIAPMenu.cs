/*
 * Menu screen that arranges the drones through the DroneMenuHandler on entry. All items are hidden
 * first, then the IAP drone enters at position 0 with Left as its hide direction and the casino
 * drone at position 1 with Right. Afterwards this menu's coin meter is registered as the
 * GameManager's active meter, and the flying-coin particles are placed. OnDisable clears that
 * registration.
 */
using UnityEngine;

public class MainIAPMenu : MenuScreenBase
{
    public GameObject returnButton;
    public RectTransform CoinTarget;
    private const bool DISABLE_MISSION_POOL_MENU = false;
    private bool updatePosition = true;

    public MainIAPMenu() { }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        GameManager.Instance.activeCoinMeter = null;
    }

    public override void DidEnterMenu()
    {
        base.DidEnterMenu();
        AnalyticsController.Event("Mode Selection Entered", new string[] { "Menu" });

        DroneMenuHandler droneMenuHandler = FindObjectOfType<DroneMenuHandler>();
        droneMenuHandler.HideAllMenuItems();

        // The hide direction is set before EnterMenuItem, so the drone leaves toward this side the
        // next time it is hidden.
        droneMenuHandler.GetDroneObject(DroneMenuHandler.DroneType.IAP).GetComponent<DroneMenuItem>().hideDirection = DroneMenuItem.Direction.Left;
        droneMenuHandler.EnterMenuItem(DroneMenuHandler.DroneType.IAP, 0);
        droneMenuHandler.GetDroneObject(DroneMenuHandler.DroneType.Casino).GetComponent<DroneMenuItem>().hideDirection = DroneMenuItem.Direction.Right;
        droneMenuHandler.EnterMenuItem(DroneMenuHandler.DroneType.Casino, 1);

        // Phase 2 advances to 3 here, so the return button pulse is started only on the first
        // entry made in phase 2.
        if (GameManager.Instance.PlayerData.gamePhase == 2)
        {
            // User bought his first coin package
            returnButton.GetComponent<Animator>().SetBool("Pulse", true);
            GameManager.Instance.PlayerData.gamePhase++;
        }

        SetupCoins();
    }

    private void SetupCoins()
    {
        Vector3 target = CoinTarget.position;
        // Only the z of CoinTarget's position is kept; x and y are replaced by the fixed world
        // coordinates 0 and 5.
        target.x = 0;
        target.y = 5;
        transform.Find("AnimateFromTop/CoinMeter/FlyingCoins").transform.position = target;
        // The target point is recomputed after the move, because it is stored relative to the
        // emitter's position.
        transform.Find("AnimateFromTop/CoinMeter/FlyingCoins").GetComponent<ParticleAttraction>().RestoreDefaultPosition();
        GameManager.Instance.activeCoinMeter = transform.Find("AnimateFromTop/CoinMeter").gameObject;
        GameManager.Instance.delayCoins = 0f;
    }

    public void OnClickBack()
    {
        DroneMenuHandler droneMenuHandler = FindObjectOfType<DroneMenuHandler>();
        droneMenuHandler.HideAllMenuItems();
        
    }
}
