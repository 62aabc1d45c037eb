/*
 * Checks the scripts' rules without a scene: RequestFactory's item counts, timing and repair-stage
 * order, RepairStage completion, the pick-up categories, and MatDatabase's materials, the last
 * through a loaded game scene.
 */
using System;
using System.Linq;
using DefaultNamespace;
using Xunit;

// The scripts keep static state (GameInfo, PickUpFactory, the engine's scene), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RulesTests
{
    [Fact]
    public void CreateRequest_CountsItemsAndTimesThem()
    {
        // 300 draws at difficulty 1 with 2 players make it very likely that each count from 1 to 3
        // turns up.
        var counts = Enumerable.Range(0, 300).Select(_ => RequestFactory.CreateRequest(1, 2, RequestType.Product, false)).ToList();
        Assert.Equal(new[] { 1, 2, 3 }, counts.Select(r => r.expectedPickUps.Count).Distinct().OrderBy(c => c));
        // With the last argument false the request is untimed, marked by -1.
        Assert.All(counts, r => Assert.Equal(-1f, r.timeToComplete));
        Assert.All(counts, r => Assert.All(r.expectedPickUps, p => Assert.True(p.IsProduct())));

        // The first level's difficulty - 1 leaves an empty range, which gives one item.
        Assert.Single(RequestFactory.CreateRequest(-1, 1, RequestType.Resource, false).expectedPickUps);

        var timed = RequestFactory.CreateRequest(1, 2, RequestType.Resource, true);
        // At difficulty 1 with 2 players each item adds 7 seconds to a 15-second base, so three
        // items give 36.
        Assert.Equal(15 + 7 * timed.expectedPickUps.Count, timed.timeToComplete);
        // Four players at difficulty 5 get less than nothing per item, so the clamp gives one second each.
        var clamped = RequestFactory.CreateRequest(5, 4, RequestType.Resource, true);
        Assert.Equal(15 + clamped.expectedPickUps.Count, clamped.timeToComplete);
    }

    [Fact]
    public void CreateRepairStage_PutsTheUntimedResourceRequestFirst()
    {
        var stage = RequestFactory.CreateRepairStage(2, 1);

        // Here (2, 1) gives four repair requests: the untimed resource request first, then two
        // untimed product requests and one timed resource request in any order.
        Assert.Equal(4, stage.RepairRequests.Count);
        var first = stage.RepairRequests[0];
        Assert.Equal(-1f, first.timeToComplete);
        Assert.All(first.expectedPickUps, p => Assert.True(p.IsResource()));
        var rest = stage.RepairRequests.Skip(1).ToList();
        Assert.Equal(2, rest.Count(r => r.timeToComplete < 0 && r.expectedPickUps.All(p => p.IsProduct())));
        Assert.Single(rest, r => r.timeToComplete > 0 && r.expectedPickUps.All(p => p.IsResource()));
        Assert.Equal(-1f, stage.FuelRequest.timeToComplete);
        Assert.All(stage.FuelRequest.expectedPickUps, p => Assert.True(p.IsFuel()));
    }

    [Fact]
    public void RepairStage_IsCompletedOnlyWithEveryRequestAndTheFuel()
    {
        var stage = RequestFactory.CreateRepairStage(0, 1);
        stage.RepairRequests.ForEach(r => r.IsCompleted = true);
        // Completion is read from every flag each time, so it follows later changes both ways.
        Assert.False(stage.IsCompleted);
        stage.FuelRequest.IsCompleted = true;
        Assert.True(stage.IsCompleted);
        stage.RepairRequests[0].IsCompleted = false;
        Assert.False(stage.IsCompleted);
    }

    [Fact]
    public void PickUpTypes_FallIntoTheirCategories()
    {
        Assert.Equal(new[] { PickUpType.Wood, PickUpType.Iron, PickUpType.Oil, PickUpType.Stone, PickUpType.Water, PickUpType.RareEarth },
            RequestType.Resource.GetPickUpsOfType());
        Assert.Equal(new[] { PickUpType.Steel, PickUpType.Electronics, PickUpType.Fuel }, RequestType.Product.GetPickUpsOfType());
        // Fuel overlaps both other sets: Fuel is also a product and Wood also a resource, while
        // Trash is only fuel.
        Assert.Equal(new[] { PickUpType.Fuel, PickUpType.Wood, PickUpType.Trash }, RequestType.Fuel.GetPickUpsOfType());
        // RequestType 7 gives the resource list as well.
        Assert.Equal(PickUpTypeExtensions.GetResources(), ((RequestType)7).GetPickUpsOfType());
        Assert.True(PickUpType.Wood.IsResource() && PickUpType.Wood.IsFuel() && !PickUpType.Wood.IsProduct());
        Assert.False(PickUpType.Trash.IsResource() || PickUpType.Trash.IsProduct());
    }

    [Fact]
    public void MatDatabase_GivesEachTypeItsPreviewMaterial()
    {
        Game.Load(1);
        var database = Game.Field<MatDatabase>(UnityEngine.Object.FindObjectOfType<GameManager>(), "materialDatabase");
        foreach (PickUpType type in Enum.GetValues(typeof(PickUpType)))
            Assert.Equal(type + "Preview", database.GetMaterialForPickUp(type).name);
        // 10 is not among the mapped values, so the lookup throws.
        Assert.Throws<ArgumentOutOfRangeException>(() => database.GetMaterialForPickUp((PickUpType)10));
    }
}
