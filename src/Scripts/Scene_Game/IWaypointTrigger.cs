/// <summary>
/// Implemented by objects that react when a waypoint is reached.
/// </summary>
public interface IWaypointTrigger
{
    void OnWaypointReached();
}
