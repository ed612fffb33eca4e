// The ship classes AI ships are set up as; each name is the ID of a ship in the Database.
public enum ShipType
{
    Destroyer,
    Cruiser,
    Battleship
}
