/*
 * Places up to five drone menu items, indexed by DroneType, into one- or two-slot layouts around
 * this transform. EnterMenuItem puts a drone that is not on screen just off-screen in its hide
 * direction, then has it move into its slot; HideAllMenuItems sends every entered drone back out.
 * The _entered flags record which drones are on screen, so entering a shown drone again only moves
 * it. Awake gives each drone a reference back to this handler.
 */
using UnityEngine;

public class DroneMenuHandler : MonoBehaviour
{
    public enum DroneType
    {
        Casino,
        Replay,
        IAP,
        RewardNormal,
        RewardBig,
    };

    /// <summary>
    /// Indexed by the DroneType value, so the order must follow the enum: Casino, Replay, IAP,
    /// RewardNormal, RewardBig.
    /// </summary>
    public DroneMenuItem[] drones = new DroneMenuItem[5];
    public Vector2[] oneDronePositions = { new Vector2(0f, 0f) };
    public Vector2[] twoDronePositions = { new Vector2(-300f, 0f), new Vector2(300f, 0f) };
    public float hideDistance = 2000f;
    public float moveSpeedMultiplier = 1f;

    /// <summary>
    /// 0 selects oneDronePositions; any other value selects twoDronePositions.
    /// </summary>
    private int _layoutIndex = 1;
    private bool[] _entered = new bool[5];

    public float MoveSpeedMultiplier
    {
        get { return moveSpeedMultiplier; }
    }

    void Awake()
    {
        // Empty slots are skipped here.
        foreach (DroneMenuItem drone in drones)
        {
            if (drone != null)
            {
                drone.SetHandler(this);
            }
        }
    }

    public void HideAllMenuItems()
    {
        for (int i = 0; i < drones.Length; i++)
        {
            if (_entered[i])
            {
                drones[i].MoveToHide();
                _entered[i] = false;
            }
        }
    }

    public void SetLayoutIndex(int index)
    {
        _layoutIndex = index;
    }

    public GameObject GetDroneObject(DroneType type)
    {
        return drones[(int)type].gameObject;
    }

    public void EnterMenuItem(DroneType type, int positionIndex)
    {
        DroneMenuItem drone = drones[(int)type];
        if (!_entered[(int)type])
        {
            // Example: with hideDistance 2000, a drone that hides Left entering slot 0 of the
            // two-drone layout starts at this transform plus (-300, 0) plus (-2000, 0), that is
            // (-2300, 0) away.
            drone.GetComponent<RectTransform>().position = PositionVector(positionIndex) + OffsetVector(drone);
            _entered[(int)type] = true;
        }
        drone.MoveToPosition(positionIndex);
        DroneReward reward = drone.GetComponent<DroneReward>();
        if (reward != null)
        {
            reward.UpdateCoinTexts();
        }
    }

    public Vector2 PositionVector(int positionIndex)
    {
        Vector2[] positions = _layoutIndex == 0 ? oneDronePositions : twoDronePositions;
        // positionIndex must fit the chosen array: only 0 for one drone, 0 or 1 for two.
        return (Vector2)transform.position + positions[positionIndex];
    }

    public Vector2 OffsetVector(DroneMenuItem item)
    {
        switch (item.hideDirection)
        {
            case DroneMenuItem.Direction.Up:
                return new Vector2(0f, hideDistance);
            case DroneMenuItem.Direction.Down:
                return new Vector2(0f, -hideDistance);
            case DroneMenuItem.Direction.Left:
                return new Vector2(-hideDistance, 0f);
            // Right, and any other direction, means off to the right.
            default:
                return new Vector2(hideDistance, 0f);
        }
    }
}
