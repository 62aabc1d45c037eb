/*
 * Builds the menu and game scenes that PlayerLoop loads by build index. Register maps index 0 to
 * Menu and index 1 to Game. PlayerLoop.Load calls the builder while it holds back Awake and
 * OnEnable, so every serialized field is filled through Set, by reflection, before any script
 * runs. Each scene builds its templates under a root named Prefabs and deactivates that root last.
 * Only objects active in the hierarchy get frames and trigger checks, so the templates take part
 * only through clones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DefaultNamespace;
using TMPro;
using UnityEngine;

/// <summary>
/// Builds the menu (build index 0) and the game scene (build index 1) from the real classes, setting their
/// serialized fields as Unity's serializer does. Prefabs stay under an inactive holder. There is no art:
/// materials are named after what they show.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// This must run before the first frame that loads a scene, because PlayerLoop.Load indexes the
    /// builder dictionary directly, and an index that was never registered throws
    /// KeyNotFoundException there.
    /// </summary>
    public static void Register()
    {
        PlayerLoop.RegisterScene(0, Menu);
        PlayerLoop.RegisterScene(1, Game);
    }

    public static void Menu()
    {
        var prefabs = Make("Prefabs");
        var icon = Make("PlayerIcon", prefabs.transform);
        var model = Make("Model", icon.transform);
        var iconMaterial = model.AddComponent<PlayerMaterial>();
        Set(iconMaterial, "Renderers", new Renderer[] { model.AddComponent<MeshRenderer>() });
        // The icon's Player field points at a script on its child. When the icon is cloned,
        // PlayerLoop.Clone's mapping redirects this reference to the clone's own PlayerMaterial
        // rather than the template's.
        icon.AddComponent<PlayerGamepadInfo>().Player = iconMaterial;
        // The holder is switched off only after the icon is complete. Load then sends Awake and
        // OnEnable only to objects active in the hierarchy, so the template never wakes.
        prefabs.SetActive(false);

        var splash = Make("Splash");
        splash.AddComponent<TextMeshProUGUI>().text = "Press Action";
        var panel = Make("GamepadConnection");
        var hint = Make("JoinHint", panel.transform);
        hint.AddComponent<TextMeshProUGUI>().text = "Action to join, Dash to change colour, Action again to start";
        var join = panel.AddComponent<PlayerMenuJoin>();
        // There are four colours, in this order.
        join.PlayerMaterials = new[] { Mat("Red"), Mat("Blue"), Mat("Green"), Mat("Yellow") };
        Set(join, "_playerJoinIcon", icon);
        Set(join, "_jointHintInfo", hint);

        var menu = Make("Menu").AddComponent<MenuSplash>();
        Set(menu, "_hideSplash", splash);
        Set(menu, "_gamePadCOnnection", panel);
        Make("FrameRate").AddComponent<TargetFrameRate>();
    }

    public static void Game()
    {
        var prefabs = Make("Prefabs");
        var center = Make("Center");

        var rocket = Make("Rocket");
        // The rocket's sphere is not a trigger, so the trigger pass counts an overlap with it only
        // when the other sphere is a trigger.
        Sphere(rocket, 1.5f, false);
        var clean = Make("Clean", rocket.transform);
        clean.AddComponent<MeshRenderer>().material = Mat("RocketClean");
        var dirty = Make("Dirty", rocket.transform);
        dirty.AddComponent<MeshRenderer>().material = Mat("RocketDirty");
        var launch = Make("Launch", rocket.transform);
        launch.AddComponent<ParticleSystem>();
        launch.AddComponent<RoketLaunchPC>();
        var fire = Make("BoosterFire", launch.transform);
        fire.tag = "Booster";
        fire.AddComponent<ParticleSystem>();
        var target = rocket.AddComponent<TargetController>();
        Set(target, "_dirtyTarget", dirty);
        Set(target, "_cleanTarget", clean);
        Set(target, "_boosterDirty", Mat("BoosterDirty"));
        Set(target, "_boosterClean", Mat("BoosterClean"));
        Set(target, "_startPosition", Make("RocketStart", center.transform).transform);
        // RocketEnd sits 50 units straight above RocketStart, and both are children of Center.
        Set(target, "_endPosition", Make("RocketEnd", center.transform, Vector3.up * 50).transform);

        var preview = Make("Preview", prefabs.transform);
        preview.AddComponent<PreviewBehaviour>();
        preview.AddComponent<FloatBehaviour>();
        var places = new List<DeliveryPlaceBehaviour>();
        var boosters = new List<Renderer>();
        // Places use angles i * 120 - 60, that is 60, 180 and 300 degrees. For example, Ring(5,
        // 60) gives (2.50, 0, -4.33). Booster i uses the same angle at radius 0.5 on the rocket,
        // so it faces place i.
        for (int i = 1; i <= 3; i++)
        {
            var place = Make("Place" + i, null, Ring(5, i * 120 - 60));
            place.AddComponent<MeshRenderer>().material = Mat("DeliveryPlace");
            Sphere(place, 1, false);
            var timer = Make("Timer", place.transform);
            var bar = Make("Bar", timer.transform);
            bar.AddComponent<MeshRenderer>().material = Mat("TimerBar");
            var timerBehaviour = timer.AddComponent<TimerBehaviour>();
            Set(timerBehaviour, "TimerObject", bar.transform);
            // Set boxes the value as written, so 2f fits only a float field. A field of another
            // type makes SetValue throw.
            Set(timerBehaviour, "startSize", 2f);
            var booster = Make("Booster" + i, rocket.transform, Ring(0.5f, i * 120 - 60));
            boosters.Add(booster.AddComponent<MeshRenderer>());
            var behaviour = place.AddComponent<DeliveryPlaceBehaviour>();
            Set(behaviour, "previewPrefab", preview);
            Set(behaviour, "timerObject", timer);
            Set(behaviour, "Requested", Make("Requested", place.transform, Vector3.up * 2));
            Set(behaviour, "_targetBooster", booster);
            places.Add(behaviour);
        }
        // The boosters array follows the same order as the places list, one booster per place.
        Set(target, "_boosters", boosters.ToArray());

        // Stations stand on a ring of radius 10, one every 36 degrees from +x, in slot order.
        var stationMaterials = new[] { Mat("StationIdle"), Mat("StationProducing"), Mat("StationActive") };
        // The slot times 36 gives the angle, so slots 0 to 9 run from 0 to 324 degrees. For
        // example, slot 1 lands at Ring(10, 36) = (8.09, 0, -5.88).
        Station(PickUpType.Wood, 0, stationMaterials);
        Station(PickUpType.Iron, 1, stationMaterials);
        Station(PickUpType.Oil, 2, stationMaterials);
        Station(PickUpType.Stone, 3, stationMaterials);
        Station(PickUpType.Water, 4, stationMaterials);
        Station(PickUpType.RareEarth, 5, stationMaterials);
        Station(PickUpType.Fuel, 6, stationMaterials, PickUpType.Oil);
        Station(PickUpType.Steel, 7, stationMaterials, PickUpType.Iron, PickUpType.Stone);
        Station(PickUpType.Electronics, 8, stationMaterials, PickUpType.RareEarth, PickUpType.Steel);
        var trash = Station(PickUpType.Trash, 9, stationMaterials);
        // These overrides must come after Station, because Station already set productionTime to 2
        // and the later Set wins.
        Set(trash, "_clickOnly", true);
        Set(trash, "_speedupTime", 1f);
        Set(trash, "productionTime", 3f);

        var pickUps = new List<GameObject>();
        var database = new MatDatabase();
        // This makes one pickup prefab per enum value, in the order Enum.GetValues returns them,
        // which is by underlying value.
        foreach (PickUpType type in Enum.GetValues(typeof(PickUpType)))
        {
            var pickUp = Make(type.ToString(), prefabs.transform);
            pickUp.transform.localScale = Vector3.one * 0.5f;
            pickUp.AddComponent<MeshRenderer>().material = Mat(type.ToString());
            // The trigger pass adds raw radii and ignores scale, so the 0.5 scale above does not
            // shrink this 0.3 sphere.
            Sphere(pickUp, 0.3f, false);
            Set(pickUp.AddComponent<PickUpBehaviour>(), "type", type);
            pickUps.Add(pickUp);
            var name = type.ToString();
            // The database field name is the type name with its first letter lowered plus Preview.
            // For example, RareEarth sets rareEarthPreview to a material named RareEarthPreview.
            Set(database, char.ToLower(name[0]) + name.Substring(1) + "Preview", Mat(name + "Preview"));
        }

        var player = Make("Player", prefabs.transform);
        var model = Make("Model", player.transform);
        model.AddComponent<Animator>();
        var body = model.AddComponent<MeshRenderer>();
        body.material = Mat("Player");
        var item = Make("Item", player.transform, Vector3.up);
        player.AddComponent<ParticleSystem>();
        player.AddComponent<DustTrail>();
        // The player's sphere is the trigger here, with radius 1.
        Sphere(player, 1, true);
        var controller = player.AddComponent<PlayerController>();
        Set(controller, "_angleSpeed", 2f);
        Set(controller, "_radiusSpeed", 0.1f);
        var action = player.AddComponent<PlayerAction>();
        Set(action, "_itemPosition", item.transform);
        Set(action, "_leftHand", Make("LeftHand", player.transform, new Vector3(-0.5f, 1, 0)).transform);
        Set(action, "_rightHand", Make("RightHand", player.transform, new Vector3(0.5f, 1, 0)).transform);
        // The model's renderer is the one PlayerMaterial gets, the same body that carries the
        // Player material.
        Set(player.AddComponent<PlayerMaterial>(), "Renderers", new Renderer[] { body });

        var cameraRig = Make("CameraRig", prefabs.transform);
        Make("Camera", cameraRig.transform).AddComponent<Camera>();
        cameraRig.AddComponent<ApplyCamTransform>();

        var levelUi = Make("LevelUi");
        var levelTimer = levelUi.AddComponent<LevelTimerBehaviour>();
        // The timer text lives on the LevelUi object itself, so the manager's LevelUi and the
        // timer's text share one object.
        Set(levelTimer, "timerText", levelUi.AddComponent<TextMeshProUGUI>());

        var manager = Make("GameManager").AddComponent<GameManager>();
        Set(manager, "LevelUi", levelUi);
        Set(manager, "levelTimer", levelTimer);
        Set(manager, "pickUpPrefabs", pickUps);
        Set(manager, "materialDatabase", database);
        Set(manager, "_applyCamPrefab", cameraRig);
        Set(manager, "_playerPrefab", player);
        Set(manager, "_centerReference", center);
        Set(manager, "deliveryPlaces", places);
        // This runs last, so every template above is complete before the holder goes inactive.
        prefabs.SetActive(false);
    }

    /// <summary>
    /// A source when it has no inputs; its output appears 1.5 above it, out of a player's reach.
    /// </summary>
    private static LocationBehaviour Station(PickUpType output, int slot, Material[] materials, params PickUpType[] input)
    {
        // The station is named after its output, for example WoodStation, as a root on the ring of
        // radius 10.
        var station = Make(output + "Station", null, Ring(10, slot * 36));
        station.AddComponent<MeshRenderer>();
        Sphere(station, 1, false);
        var marker = Make("Output", station.transform, Vector3.up * 1.5f);
        // The output marker starts hidden, 1.5 above the station.
        marker.SetActive(false);
        var location = station.AddComponent<LocationBehaviour>();
        location.outputMarker = marker;
        Set(location, "matIdle", materials[0]);
        Set(location, "matProduce", materials[1]);
        Set(location, "matActive", materials[2]);
        // With no inputs the station is a source, otherwise a production station.
        Set(location, "locType", input.Length == 0 ? LocationType.Ressource : LocationType.Production);
        Set(location, "input", input.ToList());
        Set(location, "output", new List<PickUpType> { output });
        Set(location, "productionTime", 2f);
        // Sources may hold two outputs and production stations one.
        Set(location, "maxOutputCapacity", input.Length == 0 ? 2 : 1);
        return location;
    }

    /// <summary>
    /// The point at that radius and angle around the origin, as a player orbits: +x at 0, -z at 90 degrees.
    /// </summary>
    public static Vector3 Ring(float radius, float degrees) =>
        new Vector3(radius * (float)Math.Cos(degrees * Math.PI / 180), 0, -radius * (float)Math.Sin(degrees * Math.PI / 180));

    private static GameObject Make(string name, Transform parent = null, Vector3 localPosition = default)
    {
        var gameObject = new GameObject(name);
        // SetParent(null) leaves the object a root, so for roots the local position below is also
        // the world position.
        gameObject.transform.SetParent(parent);
        gameObject.transform.localPosition = localPosition;
        return gameObject;
    }

    private static void Sphere(GameObject gameObject, float radius, bool isTrigger)
    {
        var collider = gameObject.AddComponent<SphereCollider>();
        collider.radius = radius;
        collider.isTrigger = isTrigger;
    }

    /// <summary>
    /// Each call makes a new Material, so two calls with the same name give distinct objects that
    /// look alike in show output.
    /// </summary>
    private static Material Mat(string name) => new Material { name = name };

    /// <summary>
    /// GetField with these flags finds public and private fields declared on the target's own type.
    /// It does not find private fields declared on a base class. A name it cannot find gives null,
    /// and the call then throws NullReferenceException.
    /// </summary>
    private static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
}
