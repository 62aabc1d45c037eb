/*
 * Groups PickUpType values into resource, product and fuel categories and answers membership
 * queries on them. Each call builds a fresh list. The categories overlap: Fuel is both a product
 * and a fuel, and Wood is both a resource and a fuel.
 */
using System.Collections.Generic;
using System.Linq;

public static class PickUpTypeExtensions
{
    public static List<PickUpType> GetResources()
    {
        var types = new List<PickUpType>();


		types.Add(PickUpType.Wood);
		types.Add(PickUpType.Iron);
		types.Add(PickUpType.Oil);
		types.Add(PickUpType.Stone);
		types.Add(PickUpType.Water);
		types.Add(PickUpType.RareEarth);
		

		return types;
    }

    public static List<PickUpType> GetProducts()
    {
        var types = new List<PickUpType>();

		types.Add(PickUpType.Steel);
		types.Add(PickUpType.Electronics);
		types.Add(PickUpType.Fuel);
		

		return types;
    }

    public static List<PickUpType> GetFuel()
    {
        // Trash appears only in this category.
        return new List<PickUpType>{PickUpType.Fuel, PickUpType.Wood, PickUpType.Trash};
    }

    public static bool IsResource(this PickUpType pickUp)
    {
        return GetResources().Any(r => r == pickUp);
    }

    public static bool IsProduct(this PickUpType pickUp)
    {
        return GetProducts().Any(r => r == pickUp);
    }

    public static bool IsFuel(this PickUpType pickUp)
    {
        return GetFuel().Any(r => r == pickUp);
    }

    /// <summary>
    /// Maps a RequestType to its category list; any other value falls back to resources.
    /// </summary>
    public static List<PickUpType> GetPickUpsOfType(this RequestType rt)
    {
        switch (rt)
        {
            case RequestType.Resource: return GetResources();
            case RequestType.Product: return GetProducts();
            case RequestType.Fuel: return GetFuel();
        }

        return GetResources();
    }
}
