using System.Collections.Generic;

/// <summary>
/// This class describes a request for a DeliveryPlace.
/// </summary>
public class Request
{
    /// <summary>
    /// Pickup types that must be delivered to complete this request.
    /// </summary>
    public List<PickUpType> expectedPickUps;

    public float timeToComplete;
    public bool IsCompleted;
}
