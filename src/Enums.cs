public enum LocationType
{
	Ressource,
	Production,
}

/// <summary>
/// There ist a enum for every type of PickUp. Each DeliveryPlace needs a PickUpType.
/// </summary>
public enum PickUpType
{
	Wood,
	Iron,
	Fuel,
	Oil,
	Steel,
	Water,
	Stone,
	RareEarth,
	Electronics,
	Trash
}

/// <summary>
/// Value is the player count minus one.
/// </summary>
public enum PlayerSet
{
    OnePlayer, 
    TwoPlayer, 
    ThreePlayer, 
    FourPlayer
}

public enum RequestType
{
    Resource,
    Product,
	Fuel
}
