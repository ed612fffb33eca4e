// PickupManager casts the value to int and back.
public enum PickupType
{
    Gold,
    Cash,
    Repair,
    Airstrike,
    Torpedo,
    Speed
}
