/// <summary>
/// Data-free event raised when a supply pickup is collected.
/// </summary>
public class PickupHerbEvent
{
}
