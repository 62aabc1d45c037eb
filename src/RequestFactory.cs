/*
 * Builds randomized delivery requests and repair stages whose size and time limits depend on
 * difficulty and player count.
 */
using System.Collections.Generic;
using UnityEngine;

public static class RequestFactory
{
    public static Request CreateRequest(int difficulty, int numberOfPlayers, RequestType type, bool isTimed)
    {
        var items = new List<PickUpType>();
        // The integer Random.Range excludes its upper bound. Difficulty 1 with 2 players gives 1
        // to 3 items.
        var count = UnityEngine.Random.Range(1, (difficulty+1)*(numberOfPlayers));
        var pickups = type.GetPickUpsOfType();
        for (int i = 0; i < count; i++)
        {
            items.Add(pickups[UnityEngine.Random.Range(0, pickups.Count)]);
        }

        float timer = -1.0f;
        if (isTimed)
        {
            // Three items at difficulty 2 with 2 players gives 3 × (10 − 2 − 2) = 18, clamped to
            // [3, 60], plus 15: 33 seconds. Untimed requests keep −1, which the delivery place
            // treats as no time limit.
            timer = 15 + Mathf.Clamp(items.Count * (10 - difficulty - (numberOfPlayers - 1) * 2), items.Count, 60.0f);
        }
        
        return new Request()
        {
            expectedPickUps = items,
            timeToComplete = timer
        };
    }

    /// <summary>
    /// A stage holds difficulty untimed Product requests plus one timed Resource request at
    /// difficulty − 1. These are shuffled in behind an untimed Resource request at difficulty + 1,
    /// which always comes first. Difficulty 2 therefore yields 4 repair requests, with the fuel
    /// request kept separate.
    /// </summary>
    public static Types.RepairStage CreateRepairStage(int difficulty, int numberOfPlayers)
    {
        var earlyRequests = new List<Request>();

        for (int i = 1; i < difficulty+1; i++)
        {
            earlyRequests.Add(CreateRequest(difficulty, numberOfPlayers, RequestType.Product, false));
        }
        
        earlyRequests.Add(CreateRequest(difficulty-1, numberOfPlayers, RequestType.Resource, true));

        var lateRequests = new List<Request>(new[]
        {
            CreateRequest(difficulty + 1, numberOfPlayers, RequestType.Resource, false),
        });
        
        while (earlyRequests.Count > 0)
        {
            // Drawing a random remaining entry each pass appends the early requests in random
            // order.
            var index = UnityEngine.Random.Range(0, earlyRequests.Count);
            lateRequests.Add(earlyRequests[index]);
            earlyRequests.RemoveAt(index);
        }

        var fuel = CreateRequest(difficulty, numberOfPlayers, RequestType.Fuel, false);
        
        return new Types.RepairStage()
        {
            FuelRequest = fuel,
            RepairRequests = lateRequests,
        };
    }
}
