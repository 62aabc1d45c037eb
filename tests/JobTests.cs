/*
 * Scene-level tests: each Load resets the joined pads and loads the title scene 0 or the game
 * scene 1, then drives it with Game.Run commands such as press, axis and wait, or calls the
 * scripts' public methods directly, and reads private state through Game.Field. The helpers at the
 * end wrap those private fields: Needed, Output and Previews read a place's or station's lists,
 * Deliver and Complete hand a place every item it asks for, and Polar with Near compares positions
 * as radius and bearing on the ground plane.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job, through the example's scenes, driven as a player would or by the calls the scripts make.
/// </summary>
public class JobTests
{
    [Fact]
    public void Title_FirstActionOnAnyPadShowsTheJoinPanel()
    {
        Game.Load(0);
        Assert.NotNull(Game.Find("Splash"));
        Assert.Null(Game.Find("GamepadConnection"));

        // The first action from any pad, here pad 3, only opens the join panel; it joins no pad,
        // so no icon exists yet.
        Game.Run("press Action_3");

        Assert.Null(Game.Find("Splash"));
        Assert.NotNull(Game.Find("JoinHint"));
        Assert.Empty(Game.FindAll<PlayerGamepadInfo>());
    }

    [Fact]
    public void Join_GivesFreeColoursSpreadsIconsAndStartsTheGame()
    {
        Game.Load(0);
        // The first Action_1 opens the panel and the second joins pad 1; Action_3 then joins pad
        // 3, which gets the next colour, Green.
        Game.Run("press Action_1", "press Action_1", "press Action_3");
        var icons = Game.FindAll<PlayerGamepadInfo>();
        Assert.Equal(new[] { 1, 3 }, icons.Select(i => i.GamePadId));
        Assert.Equal(new[] { "Blue", "Green" }, icons.Select(i => i.Player.GetComponent<Renderer>().material.name));
        // Two icons sit 60 apart, centred on zero.
        Assert.Equal(new[] { -30f, 30f }, icons.Select(i => i.transform.localPosition.x));

        Game.Run("press Dash_3");
        Assert.Equal("Yellow", icons[1].Material.name);
        // Two more Dash presses bring pad 3 back to Green while pad 1 keeps Blue.
        Game.Run("press Dash_3", "press Dash_3");
        Assert.Equal("Green", icons[1].Material.name);

        // Action on a joined pad starts the game; the joined list keeps pad order 1, 3 and the
        // GameManager appears.
        Game.Run("press Action_3");
        Assert.Equal(new[] { 1, 3 }, GameInfo.PlayerJoinInformation.Select(i => i.GamePadId));
        Assert.NotNull(Game.Find("GameManager"));
    }

    [Fact]
    public void Join_HidesTheHintOnlyWhenAllFourPadsHaveJoined()
    {
        Game.Load(0);
        // The opening Action_1 only shows the panel, so after pads 4, 2 and 3 join, pad 1 is still
        // missing and the hint stays.
        Game.Run("press Action_1", "press Action_4", "press Action_2", "press Action_3");
        Assert.NotNull(Game.Find("JoinHint"));
        Game.Run("press Action_1");
        Assert.Null(Game.Find("JoinHint"));
        Assert.Equal(new[] { "Blue", "Green", "Yellow", "Red" }, Game.FindAll<PlayerGamepadInfo>().Select(i => i.Material.name));
        // Four icons, again 60 apart and centred on zero.
        Assert.Equal(new[] { -90f, -30f, 30f, 90f }, Game.FindAll<PlayerGamepadInfo>().Select(i => i.transform.localPosition.x));
    }

    [Fact]
    public void GameSetUp_MakesOnePlayerPerPadWithItsColourAndScreen()
    {
        // Pads 2, 4 and 1 join in that order: players keep that order as ControllerId and are
        // numbered from 1 as PlayerId.
        Game.Load(1, 2, 4, 1);
        var players = Game.FindAll<PlayerController>();
        Assert.Equal(new[] { 2, 4, 1 }, players.Select(p => p.ControllerId));
        Assert.Equal(new[] { 1, 2, 3 }, players.Select(p => p.PlayerId));
        Assert.Equal(new[] { "Colour2", "Colour4", "Colour1" }, players.Select(p => p.GetComponentInChildren<Renderer>().material.name));
        // Three players share the screen in quarters: first top left, second top right, third
        // bottom left, as a viewport y of 0.5 is the upper half.
        Assert.Equal(new[] { (0f, 0.5f, 0.5f, 0.5f), (0.5f, 0.5f, 0.5f, 0.5f), (0f, 0f, 0.5f, 0.5f) },
            Game.FindAll<Camera>().Select(c => (c.rect.x, c.rect.y, c.rect.width, c.rect.height)));

        Game.Load(1, 3, 1);
        // Two players get half the width each, at x 0 and 0.5.
        Assert.Equal(new[] { (0f, 0.5f), (0.5f, 0.5f) }, Game.FindAll<Camera>().Select(c => (c.rect.x, c.rect.width)));

        // With no pads joined the scene makes a default player on controller 1 with one
        // full-screen camera.
        Game.Load(1);
        var player = Assert.Single(Game.FindAll<PlayerController>());
        Assert.Equal((1, "Player_playerID"), (player.ControllerId, player.name));
        Assert.Equal((0f, 0f, 1f, 1f), Game.FindAll<Camera>().Select(c => (c.rect.x, c.rect.y, c.rect.width, c.rect.height)).Single());
    }

    [Fact]
    public void GameSetUp_LogsAndSkipsAPickUpPrefabWithoutBehaviour()
    {
        // Replaces scene 1's builder with one that puts an object without a PickUpBehaviour first
        // in the GameManager's pickUpPrefabs.
        PlayerLoop.RegisterScene(1, () =>
        {
            Scenes.Game();
            Game.Field<List<GameObject>>(UnityEngine.Object.FindObjectOfType<GameManager>(), "pickUpPrefabs").Insert(0, new GameObject("Broken"));
        });
        try
        {
            var log = Game.Log(() => Game.Load(1));
            Assert.Contains("Cannot add pickup prefab 'Broken', because it has no PickUpBehaviour!", log);
            // The bad prefab must be logged and skipped rather than end the load with an
            // exception.
            Assert.DoesNotContain("Exception", log);
        }
        finally
        {
            // Restores the usual scene builders so later tests load the normal game scene.
            Scenes.Register();
        }
    }

    [Fact]
    public void LevelCycle_LandsRequestsLaunchesAndFinishes()
    {
        Game.Load(1);
        var rocket = Game.Find("Rocket").transform;
        // The rocket starts high and has landed after 5.1 seconds.
        Assert.True(rocket.position.y > 45);
        Game.Run("wait 5.1");
        Assert.True(rocket.position.y < 1);
        var clock = Game.Find("LevelUi").GetComponent<TextMeshProUGUI>();
        // Seconds are floored, so any time from 179 to just under 180 seconds shows 2:59.
        Assert.Equal("2:59", clock.text);
        var places = Game.FindAll<DeliveryPlaceBehaviour>();
        Assert.Equal(3, places.Length);
        Assert.All(places, p => Assert.NotEmpty(Needed(p)));

        var log = Game.Log(() =>
        {
            for (int level = 1; level <= 5; level++)
            {
                foreach (var place in places)
                    Complete(place);
                // While the rocket launches between levels the clock stands still and the rocket
                // climbs.
                var stopped = clock.text;
                Game.Run("wait 1");
                Assert.Equal(stopped, clock.text);
                Assert.True(rocket.position.y > 5);
                Game.Run("wait 9.2");
                // After each launch the places come back with new requests for levels 1 to 4;
                // after the fifth none do.
                Assert.Equal(level < 5, places.All(p => p.gameObject.activeSelf && Needed(p).Count > 0));
            }
        });
        Assert.Contains("Game finished", log);
    }

    [Fact]
    public void Failure_PausesEveryPlaceUntilTwentyActionsCleanTheRocket()
    {
        Game.Load(1);
        Game.Run("wait 5.1");
        var places = Game.FindAll<DeliveryPlaceBehaviour>();
        places[0].Activate(9);
        // The first request is delivered in full, and the one that follows is left to fail during
        // the 30 seconds.
        Deliver(places[0]);
        var timed = Needed(places[0]).ToList();
        Game.Run("wait 30");

        Assert.NotNull(Game.Find("Dirty"));
        Assert.Null(Game.Find("Clean"));
        places[1].Activate(9);
        // While the rocket is dirty, another place refuses even an item it needs.
        Assert.False(places[1].Interact(PickUp(Needed(places[1])[0])));
        // Nineteen presses half a second apart leave it dirty; the twentieth cleans it.
        for (int i = 0; i < 19; i++)
            Game.Run("press Action_1", "wait 0.5");
        Assert.NotNull(Game.Find("Dirty"));
        Game.Run("press Action_1");
        Assert.NotNull(Game.Find("Clean"));
        Assert.True(places[1].Interact(PickUp(Needed(places[1])[0])));

        // The failed request stays until its items come, then the fuel request follows.
        Assert.Equal(timed, Needed(places[0]));
        Deliver(places[0]);
        Assert.True(Game.Field<GameObject>(places[0], "_targetBooster").activeSelf);
    }

    [Fact]
    public void Delivery_TakesOnlyNeededItemsShowsTheRestAndTimesOut()
    {
        Game.Load(1);
        Game.Run("wait 5.1");
        var place = Game.FindAll<DeliveryPlaceBehaviour>()[0];
        bool? failed = null;
        // Three items in 10 seconds; the callback records whether the request failed.
        place.SetRequest(new Request { expectedPickUps = new List<PickUpType> { PickUpType.Iron, PickUpType.Iron, PickUpType.Water }, timeToComplete = 10 },
            isFailed => failed = isFailed);
        Assert.Equal(new[] { "IronPreview", "IronPreview", "WaterPreview" }, Previews(place));

        // Items are refused before the place is activated, when of a type not asked for, and while
        // it is paused.
        Assert.False(place.Interact(PickUp(PickUpType.Iron)));
        place.Activate(9);
        Assert.False(place.Interact(PickUp(PickUpType.Wood)));
        place.Pause();
        Assert.False(place.Interact(PickUp(PickUpType.Iron)));
        place.Resume();
        Assert.True(place.Interact(PickUp(PickUpType.Iron)));
        // An accepted item removes one matching preview; the second Iron stays.
        Assert.Equal(new[] { "IronPreview", "WaterPreview" }, Previews(place));

        var bar = Game.Find("Bar").transform;
        Game.Run("wait 5");
        // Halfway through the 10 seconds the bar's y scale is about 1.
        Assert.InRange(bar.localScale.y, 0.95f, 1.05f);
        place.Interact(PickUp(PickUpType.Water));
        place.Interact(PickUp(PickUpType.Iron));
        // Once all three items arrive the callback reports success and the bar is gone.
        Assert.False(failed);
        Assert.Null(Game.Find("Bar"));

        place.SetRequest(new Request { expectedPickUps = new List<PickUpType> { PickUpType.Oil }, timeToComplete = 1 }, isFailed => failed = isFailed);
        // A 1-second request with nothing delivered fails by 1.1 seconds.
        Game.Run("wait 1.1");
        Assert.True(failed);
    }

    [Fact]
    public void Stations_ProduceAfterTheirTimeFromWholeRecipesOrClicks()
    {
        Game.Load(1);
        var wood = Station("Wood");
        Assert.Equal("StationProducing", Material(wood));
        // Wood takes 2 seconds: nothing at 1.9, one item at 2.1.
        Game.Run("wait 1.9");
        Assert.Empty(Output(wood));
        Game.Run("wait 0.2");
        Assert.Equal(new[] { PickUpType.Wood }, Output(wood));
        Game.Run("wait 4");
        // 6.1 seconds would allow three cycles, yet the station holds two and shows StationIdle.
        Assert.Equal(2, Output(wood).Count);
        Assert.Equal("StationIdle", Material(wood));
        wood.Activate(9);
        Assert.Equal("StationActive", Material(wood));
        Assert.Equal(PickUpType.Wood, wood.Interact().PickUpType);
        wood.Deactivate(9);
        // After an item is taken and the station deactivated, it shows StationProducing again.
        Assert.Equal("StationProducing", Material(wood));

        var steel = Station("Steel");
        Assert.False(steel.Interact(PickUp(PickUpType.Wood)));
        // Steel needs Iron and Stone: Wood is refused and Iron alone makes nothing in 3 seconds.
        Assert.True(steel.Interact(PickUp(PickUpType.Iron)));
        Game.Run("wait 3");
        Assert.Empty(Output(steel));
        Assert.True(steel.Interact(PickUp(PickUpType.Stone)));
        // With the recipe whole the inputs are used at once, and the steel is out within 2.1
        // seconds.
        Assert.Empty(Game.Field<List<PickUpBehaviour>>(steel, "inputInventory"));
        Game.Run("wait 2.1");
        Assert.Equal(new[] { PickUpType.Steel }, Output(steel));

        var trash = Station("Trash");
        Game.Run("wait 4");
        Assert.Empty(Output(trash));
        // Trash makes nothing by time alone and gives nothing before it is activated.
        Assert.Null(trash.Interact());
        trash.Activate(9);
        trash.Interact();
        trash.Interact();
        Game.Run("wait 0.1");
        Assert.Empty(Output(trash));
        // Once activated it needs three clicks for one Trash item.
        trash.Interact();
        Game.Run("wait 0.1");
        Assert.Equal(new[] { PickUpType.Trash }, Output(trash));
    }

    [Fact]
    public void Movement_OrbitsWithinTheRadiiDashesAndTheCameraFollows()
    {
        Game.Load(1);
        var player = Game.FindAll<PlayerController>()[0].transform;
        var animator = player.GetComponentInChildren<Animator>();
        var dust = player.GetComponent<ParticleSystem>();

        Game.Run("axis Horizontal_1 -1", "wait 0.5");
        Assert.True(animator.GetBool("running") && dust.enableEmission);
        // The axis is read in Update, after the frame's FixedUpdate: 24 steps of 2 degrees.
        Assert.Equal((2f, 48f), Polar(player.position), new Near());
        Game.Run("press Dash_1", "wait 0.48");
        // 25 more steps would reach 98 degrees without the dash.
        Assert.InRange(Polar(player.position).degrees, 140f, 150f);
        Game.Run("axis Horizontal_1 0", "wait 0.1");
        Assert.False(animator.GetBool("running") || dust.enableEmission);

        Game.Walk(1, "0", "-1", "5");
        // Walking outward for 5 seconds stops at radius 20; walking inward stops at radius 2.
        Assert.Equal(20f, Polar(player.position).radius, 3);
        Game.Walk(1, "0", "1", "5");
        Assert.Equal(2f, Polar(player.position).radius, 3);

        Game.Run("wait 2");
        var camera = Game.FindAll<ApplyCamTransform>()[0].transform;
        // After 2 seconds the camera sits at radius 18 on the player's bearing, 10 up.
        Assert.Equal((18f, Polar(player.position).degrees), Polar(camera.position), new Near());
        Assert.Equal(10f, camera.position.y, 3);

        var center = Game.Find("Center").transform;
        // Moving the centre moves the orbit: the camera keeps the same place relative to the new
        // centre.
        center.position = new Vector3(30, 0, 0);
        Game.Run("wait 2");
        Assert.Equal((18f, Polar(player.position - center.position).degrees), Polar(camera.position - center.position), new Near());
    }

    [Fact]
    public void Hands_PickUpDropAndDeliverWhatAStationMade()
    {
        Game.Load(1);
        Game.Run("wait 5.1");
        var place = Game.Find("Place1").GetComponent<DeliveryPlaceBehaviour>();
        bool? failed = null;
        place.SetRequest(new Request { expectedPickUps = new List<PickUpType> { PickUpType.Wood }, timeToComplete = -1 }, isFailed => failed = isFailed);
        var action = Game.FindAll<PlayerAction>()[0];

        // Walking out for 1.6 seconds reaches the wood station; Action takes its item into the
        // Item holder.
        Game.Walk(1, "0", "-1", "1.6");
        Game.Run("press Action_1");
        var wood = Game.Field<PickUpBehaviour>(action, "currentItem");
        Assert.Equal(PickUpType.Wood, wood.PickUpType);
        Assert.Equal("Item", wood.transform.parent.name);

        Game.Walk(1, "0", "1", "0.6");
        Game.Run("press Action_1");
        // Away from the station, Action drops the item loose; the next Action picks the same one
        // up.
        Assert.Null(wood.transform.parent);
        Assert.Null(Game.Field<PickUpBehaviour>(action, "currentItem"));
        Game.Run("press Action_1");
        Assert.Same(wood, Game.Field<PickUpBehaviour>(action, "currentItem"));

        Game.Walk(1, "0", "1", "0.4");
        Game.Walk(1, "-1", "0", "0.6");
        Game.Run("press Action_1");
        // At the place the held wood is delivered and the untimed request succeeds.
        Assert.Null(Game.Field<PickUpBehaviour>(action, "currentItem"));
        Assert.False(failed);
    }

    [Fact]
    public void Clock_CountsDownAsMinutesAndSecondsAndEndsInTheMenu()
    {
        Game.Load(1);
        Game.Run("wait 5.1");
        var clock = Game.Find("LevelUi").GetComponent<TextMeshProUGUI>();
        Assert.Equal("2:59", clock.text);
        Game.Run("wait 1");
        Assert.Equal("2:58", clock.text);
        var timer = clock.GetComponent<LevelTimerBehaviour>();
        timer.SetTimer(125);
        // 125 seconds shows as 2:05, with seconds padded to two digits; 59.99 floors to 0:59.
        Assert.Equal("2:05", clock.text);
        timer.SetTimer(59.99f);
        Assert.Equal("0:59", clock.text);

        Game.FindAll<GameManager>()[0].StartTimer(0.1f);
        Game.Run("wait 0.2");
        // When the clock runs out the game returns to the title scene's Splash.
        Assert.NotNull(Game.Find("Splash"));
    }

    [Fact]
    public void Effects_FloatBobsWithinItsAmplitudeAndTheFrameRateIsSet()
    {
        // Set to -1 first so the check shows that loading scene 0 sets 120.
        Application.targetFrameRate = -1;
        Game.Load(0);
        Assert.Equal(120, Application.targetFrameRate);

        Game.Load(1);
        Game.Run("wait 5.1");
        var preview = Game.FindAll<FloatBehaviour>()[0].transform;
        var heights = new List<float>();
        for (int i = 0; i < 400; i++)
        {
            Game.Run("wait 0.02");
            heights.Add(preview.position.y);
        }
        // Over 8 seconds of 0.02-second samples the height spans 0.29 to 0.3.
        Assert.InRange(heights.Max() - heights.Min(), 0.29f, 0.3f);
    }

    private static List<PickUpType> Needed(DeliveryPlaceBehaviour place) => Game.Field<List<PickUpType>>(place, "neededPickUps");

    private static PickUpBehaviour PickUp(PickUpType type) => PickUpFactory.CreatePickUp(null, type);

    private static void Deliver(DeliveryPlaceBehaviour place)
    {
        // Copies the list first because accepted items change it, and enumerating a changed List
        // throws.
        foreach (var type in Needed(place).ToList())
            Assert.True(place.Interact(PickUp(type)));
    }

    /// <summary>
    /// The repair requests until the booster shows, then the fuel request, after which the place hides.
    /// </summary>
    private static void Complete(DeliveryPlaceBehaviour place)
    {
        var booster = Game.Field<GameObject>(place, "_targetBooster");
        place.Activate(9);
        while (!booster.activeSelf)
            Deliver(place);
        Assert.All(Needed(place), p => Assert.True(p.IsFuel()));
        Assert.True(place.gameObject.activeSelf);
        Deliver(place);
        Assert.False(place.gameObject.activeSelf);
    }

    private static IEnumerable<string> Previews(DeliveryPlaceBehaviour place) =>
        Game.Field<GameObject>(place, "Requested").GetComponentsInChildren<PreviewBehaviour>()
            .Where(p => p.gameObject.activeSelf).Select(p => p.GetComponent<Renderer>().material.name);

    private static LocationBehaviour Station(string output) => Game.Find(output + "Station").GetComponent<LocationBehaviour>();

    private static List<PickUpType> Output(LocationBehaviour station) =>
        Game.Field<List<PickUpBehaviour>>(station, "outputInventory").Select(p => p.PickUpType).ToList();

    private static string Material(Component component) => component.GetComponent<Renderer>().material.name;

    /// <summary>
    /// Radius on the ground plane and bearing in degrees from +x, shifted into 0 to 360; for (0, 0,
    /// -2) it gives (2, 90).
    /// </summary>
    private static (float radius, float degrees) Polar(Vector3 p) =>
        ((float)Math.Sqrt(p.x * p.x + p.z * p.z), (float)(Math.Atan2(-p.z, p.x) * 180 / Math.PI + 360) % 360);

    private class Near : IEqualityComparer<(float, float)>
    {
        /// <summary>
        /// Radius within 0.05 and angle within half a degree; the constant hash keeps hashing
        /// consistent with this loose Equals.
        /// </summary>
        public bool Equals((float, float) a, (float, float) b) => Math.Abs(a.Item1 - b.Item1) < 0.05f && Math.Abs(a.Item2 - b.Item2) < 0.5f;

        public int GetHashCode((float, float) value) => 0;
    }
}
