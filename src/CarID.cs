/// <summary>
/// The cars. The value is the car's id in the player data; 0 is the starter car.
/// </summary>
public enum CarID
{
    rookie_racer = 0,
    pickup_truck = 1,
    offroad_sheriff = 2,
    street_rocket = 3,
    ice_cruiser = 4,
    golf_buggy = 5,
    hoop_hauler = 6,
    rally_beast = 7
}
