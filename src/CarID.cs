/// <summary>
/// Car ids 1 to 5; LoadCar reads id 0 as random.
/// </summary>
public enum CarID
{
    motocross2 = 1,
    sportscar = 2,
    monster = 3,
    offroad_sheriff = 4,
    formula = 5
};
