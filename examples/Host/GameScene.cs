// The game scene as the engine would load it from the game's scene file: its managers, the player's
// island with its grid, builder, demolisher and traffic, the building prefabs, and the ambient
// objects. Art is missing, so sprites and sounds are blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Engine.DependencyTree;
using IXBERO.Core;
using LanvoRix.Ads;
using IXBERO.Scheduling;
using LanvoRix;
using PELNEZAEnums;
using PELNEZA;
using PELNEZAFestivalSystem;
using UnityEngine;

/// <summary>
/// Builds the game scene in code, in the order the scene file would load it: services are
/// registered with the service locator, then each manager gets its own object, then the HUD and
/// camera, then the island through BuildIsland, and last the HUD enters its first state. Fields
/// that the scene file would fill are set through Set, by reflection, when they are private.
/// Objects whose fields must be filled before Awake are made inactive, filled, then activated,
/// because Unity runs Awake inside AddComponent on an active object and defers it on an inactive
/// one. Building and popup templates hang under an inactive Prefabs root, so they never wake
/// themselves.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Cells along each side of the island grid. BuildIsland derives the water and beach rows and
    /// the four 10x10 expansion blocks from it.
    /// </summary>
    public const int GridSize = 20;

    /// <summary>
    /// The managers of the game scene, then the island.
    /// </summary>
    public static CityIsland Build()
    {
        // The services that the ads, the tracking and the rating prompt find, then their managers.
        ServiceLocator.RegisterServiceObject(new Messenger());
        ServiceLocator.RegisterServiceObject<IGameInterface>(new PELNEZAGameInterface());
        var services = new GameObject("Services").AddComponent<PELNEZAGameServiceLocatorRegisterer>();
        // The rating manager is handed the services component created on the line before, so that
        // component has to exist first.
        ServiceLocator.RegisterServiceObject<IRatingRequestManager>(new PELNEZARatingRequestManager(services, Singleton<MultiplatformManager>.Instance.NativeBindings));
        new GameObject("Ads").AddComponent<PELNEZACurrentAdsManager>();
        new GameObject("QuestVideos").AddComponent<QuestVideoAdsManager>();
        new GameObject("HUDVideos").AddComponent<HUDVideoAdsManager>();
        new GameObject("FestivalVideos").AddComponent<FestivalVideoAdsManager>();
        new GameObject("Scheduler").AddComponent<Scheduler>();
        var fadeIn = new GameObject("FadeIn");
        fadeIn.AddComponent<Tweening.Tweener>();
        fadeIn.AddComponent<GameSceneFadeInController>();
        new GameObject("GameState").AddComponent<PELNEZAGameState>();
        new GameObject("GameStats").AddComponent<PELNEZAGameStats>();
        new GameObject("AudioManager").AddComponent<PELNEZAAudioManager>();
        new GameObject("UISprites").AddComponent<UISpriteAssetCollection>();
        new GameObject("Materials").AddComponent<MaterialAssetCollection>();
        new GameObject("Flags").AddComponent<FlagSpriteAssetCollection>();
        new GameObject("SurfaceSprites").AddComponent<SurfaceSpriteGrayAssetCollection>();
        new GameObject("DailyRewards").AddComponent<DailyRewardsManager>();
        new GameObject("FestivalSystem").AddComponent<FestivalSystemManager>();
        new GameObject("Quests").AddComponent<DependencyTree>();
        new GameObject("DailyQuests").AddComponent<PELNEZADailyQuestManager>();
        new GameObject("QuestSprites").AddComponent<QuestSpriteAssetCollection>();
        // The same pattern as the build button below: the achievement list is set while the object
        // is inactive, so the manager already has it when SetActive(true) runs its Awake.
        var achievements = new GameObject("Achievements");
        achievements.SetActive(false);
        // Each definition is built by Achievement, which derives its keys from the type. The
        // Buildings definition has two levels and the others have one.
        achievements.AddComponent<PELNEZAAchievementManager>().Achievements = new List<AchievementDefinition>
        {
            Achievement(AchievementType.Buildings, new AchievementLevel(1, new Currencies("Cash", 100)), new AchievementLevel(10, new Currencies("Gold", 5))),
            Achievement(AchievementType.Speedups, new AchievementLevel(5, new Currencies("Gold", 2))),
            Achievement(AchievementType.MinutesPlayed, new AchievementLevel(60, new Currencies("Gold", 5))),
            Achievement(AchievementType.Expansions, new AchievementLevel(1, new Currencies("Gold", 5))),
        };
        achievements.SetActive(true);
        new GameObject("WorldMap").AddComponent<WorldMapController>();
        new GameObject("GameConstants").AddComponent<PELNEZAGameConstants>();
        new GameObject("Sales").AddComponent<PELNEZASaleManager>();
        new GameObject("AdEffects").AddComponent<PELNEZAAdEffectManager>();
        new GameObject("Tutorial").AddComponent<PELNEZATutorialManager>();
        new GameObject("CityAdvisor").AddComponent<PELNEZACityAdvisor>();
        new GameObject("Balloons").AddComponent<PELNEZABalloonManager>();
        new GameObject("OnlineServices").AddComponent<PELNEZAQuanoTroServices>();
        new GameObject("VisitingIslands").AddComponent<PELNEZAVisitingIslandsManager>();
        var hudObject = new GameObject("HUD");
        var hudView = hudObject.AddComponent<HUDView>();
        // One AdEffectButton per ad-effect type, on a child named after the type, with EffectType
        // set to that same name. ToArray runs the Select here, so the buttons are created before
        // HUDState is added on the next statement.
        Set(hudView, "_adEffectButtons", new[] { typeof(ExtraCollectAdEffect), typeof(TimeAdEffect) }.Select(effect =>
        {
            var button = Child(hudObject, effect.Name).AddComponent<AdEffectButton>();
            button.EffectType = effect.Name;
            // HUDState is looked up when the button is clicked, not now, so the listener works
            // even though HUDState is only added after this lambda runs.
            button.GetComponentInChildren<UnityEngine.UI.Button>(true).onClick.AddListener(() => hudObject.GetComponent<HUDState>().OnAdEffectButtonPressed(button));
            return button;
        }).ToArray());
        var hud = hudObject.AddComponent<HUDState>();
        // Transform.Find returns null when there is no child by that name, so this line throws
        // unless the HUD already has a _worldMapExclamationMark child.
        hudObject.transform.Find("_worldMapExclamationMark").gameObject.SetActive(false);
        // The scene's fields are set before the object wakes.
        var buildButton = Child(hudObject, "BuildButton");
        buildButton.SetActive(false);
        // The build button shows only while the HUD is in the Island state.
        buildButton.AddComponent<HUDViewStateListener>().visibleStates = new[] { HUDViewState.Island };
        buildButton.SetActive(true);
        var craneQueueButton = Child(hudObject, "CraneQueueButton");
        craneQueueButton.AddComponent<CraneQueueButtonHUD>();
        // Pressing the crane queue button opens the crane queue popup through the HUD state made
        // above.
        craneQueueButton.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(hud.OpenCraneQueuePopup);
        new GameObject("FestivalCharacters").AddComponent<FestivalCharacterAssetCollection>();
        new GameObject("FestivalCurrencies").AddComponent<FestivalCurrencyAssetCollection>();
        new GameObject("FestivalUISprites").AddComponent<FestivalUIAssetCollection>();
        new GameObject("SessionRestarter").AddComponent<PELNEZASessionRestarter>();
        new GameObject("LocalNotifications").AddComponent<PELNEZALocalNotifications>();
        new GameObject("Overlays").AddComponent<OverlayManager>();
        new GameObject("Builders").AddComponent<PELNEZABuilderManager>();
        new GameObject("IslandIcons").AddComponent<IslandIconAssetCollection>();
        var deals = new GameObject("StarterDeals").AddComponent<StarterDealsManager>();
        // The cash deal also grants a crane. The gold deal below also grants a level.
        deals.cashProduct = new TOCIStoreProduct { Id = "starter_deal_cash", Currencies = new Currencies("Cash", 5000), CraneCount = 1 };
        deals.goldProduct = new TOCIStoreProduct { Id = "starter_deal_gold", Currencies = new Currencies("Gold", 50), LevelCount = 1 };
        new GameObject("Shop").AddComponent<PELNEZAShopManager>();
        new GameObject("WebService").AddComponent<PELNEZAWebService>();
        // This needs a Serializing component on the object once the inventory has been added. Its
        // key names the inventory's saved data.
        new GameObject("RewardBuildings").AddComponent<PELNEZARewardBuildingInventory>().GetComponent<Serializing>().key = "RewardBuildingInventory";
        var camera = new GameObject("Camera").AddComponent<Camera>();
        // The overlay and the weather particles are parented to the camera, so they move with the
        // view.
        new GameObject("WeatherOverlay").AddComponent<MeshRenderer>().gameObject.AddComponent<WeatherOverlay>().transform.SetParent(camera.transform);
        var weather = new GameObject("Weather");
        weather.transform.SetParent(camera.transform);
        weather.AddComponent<WeatherParticles>().particleLayers = new[] { new GameObject("Rain").AddComponent<ParticleSystem>() };
        // The island is built after every manager, so its components find those managers when they
        // wake at the end of BuildIsland.
        var city = BuildIsland();
        // The main screen is the state the game starts in.
        hud.Init();
        // Init has to run before Enter.
        hud.Enter(null, true);
        return city;
    }

    /// <summary>
    /// The current island: a grass grid with a strip of beach and water, its first quarter unlocked.
    /// </summary>
    public static CityIsland BuildIsland()
    {
        // Templates for buildings, roads, vehicles, animals and popups. Because the root is
        // inactive, none of them wakes or shows. Only the copies made from them do.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);

        var island = new GameObject("Island");
        // The island stays inactive until the end of this method, so every field below is set
        // before any of its components wakes.
        island.SetActive(false);
        var city = island.AddComponent<CityIsland>();
        island.AddComponent<PELNEZAIslandState>();
        city.island = SingletonMonobehaviour<PELNEZAIslandsManager>.Instance.CurrentIsland;
        var grid = island.AddComponent<IsometricGrid>();
        grid.sizeU = grid.sizeV = GridSize;
        // The cell at index i lies in row i / GridSize. Row 19 is water, row 18 is beach, and
        // every other row is grass. For example, i = 385 gives row 19, so water; i = 370 gives row
        // 18, so beach; i = 0 through 359 are grass.
        grid.elementTypes = Enumerable.Range(0, GridSize * GridSize)
            .Select(i => (int)(i / GridSize == GridSize - 1 ? SurfaceType.Water : i / GridSize == GridSize - 2 ? SurfaceType.Beach : SurfaceType.Grass)).ToArray();
        var builder = island.AddComponent<Builder>();
        island.AddComponent<Destroyer>();
        var traffic = island.AddComponent<PELNEZAVehicleManager>();
        var expansions = island.AddComponent<PELNEZAExpansions>();
        // With GridSize 20, half is 10, so the four blocks are the 10x10 quarters. Only the block
        // at origin (0, 0) starts unlocked.
        var half = GridSize / 2;
        Set(expansions, "_blocks", new List<PELNEZAExpansions.ExpansionBlock>
        {
            new PELNEZAExpansions.ExpansionBlock { Origin = new GridIndex(0, 0), Size = new GridSize(half, half), Unlocked = true },
            new PELNEZAExpansions.ExpansionBlock { Origin = new GridIndex(half, 0), Size = new GridSize(half, half) },
            new PELNEZAExpansions.ExpansionBlock { Origin = new GridIndex(0, half), Size = new GridSize(half, half) },
            new PELNEZAExpansions.ExpansionBlock { Origin = new GridIndex(half, half), Size = new GridSize(half, half) },
        });
        Child(island, "Overlay").AddComponent<GridOverlay>();
        island.AddComponent<PELNEZASoundOnLoad>();
        island.AddComponent<PELNEZASoundOnIslandVisit>();
        island.AddComponent<PELNEZASoundOnRandomInterval>();

        // The order of this array matters. The lines below reach prefabs by position (1 Shop, 2
        // Park, 4 Bridge, 5 Harbour, 7 the reward building) and skip the first six to reach the
        // festival ones, so any reordering changes which prefab each setting hits.
        builder.prefabs = new[]
        {
            BuildingPrefab<PELNEZAResidentialBuilding>(prefabs, "House", 2, SurfaceType.Grass),
            BuildingPrefab<CommercialFestivalBuilding>(prefabs, "Shop", 2, SurfaceType.Grass),
            BuildingPrefab<PELNEZACommunityBuilding>(prefabs, "Park", 1, SurfaceType.AnyTypeOfLand),
            RoadPrefab(prefabs, "Road", SurfaceType.AnyTypeOfLand),
            RoadPrefab(prefabs, "Bridge", SurfaceType.Water),
            BuildingPrefab<PELNEZAUnlockBuilding>(prefabs, "Harbour", 2, SurfaceType.Grass),
            FestivalParkPrefab(prefabs),
            BuildingPrefab<PELNEZACommunityBuilding>(prefabs, "funFairFestival1_reward", 2, SurfaceType.Grass),
        };
        // The park can be activated and gives a base happiness of 10. The festival reward building
        // gives 20.
        builder.prefabs[2].GetComponent<PELNEZACommunityBuilding>().activatable = true;
        builder.prefabs[2].GetComponent<PELNEZACommunityBuilding>().baseHappinessValue = 10;
        builder.prefabs[7].GetComponent<PELNEZACommunityBuilding>().baseHappinessValue = 20;
        builder.prefabs[1].GetComponent<PELNEZABuilding>().unlockLevels = new[] { 2, 4 };
        builder.prefabs[4].AddComponent<Bridge>();
        var harbour = builder.prefabs[5].GetComponent<PELNEZAUnlockBuilding>();
        harbour.activatable = true;
        harbour.maximumLevel = 1;
        // The harbour has a single level. It unlocks the BountyBreeze island and has one unlock
        // level, 5.
        harbour.unlocksIsland = Island.BountyBreeze;
        harbour.unlockLevels = new[] { 5 };
        // The festival's buildings are not in the build menu.
        foreach (var festivalBuilding in builder.prefabs.Skip(6))
            festivalBuilding.GetComponent<PELNEZABuilding>().unlockLevels = new[] { int.MaxValue };

        var car = Child(prefabs, "Car");
        var vehicle = car.AddComponent<Vehicle>();
        // Cars need tiles whose road type is Road.
        vehicle.requiredRoadType = (int)RoadType.Road;
        // One VehicleSprite per direction index 0 to 3. Each holds a single sprite, named car0
        // through car3.
        Set(vehicle, "_vehicleSprites", Enumerable.Range(0, 4).Select(direction =>
        {
            // The value is held as object so that the reflective write in Set lands in the very
            // value that is returned. If VehicleSprite is a struct, FieldInfo.SetValue changes
            // only the boxed copy it is given.
            object sprites = new Vehicle.VehicleSprite();
            Set(sprites, "_sprites", new[] { new Sprite { name = "car" + direction } });
            return (Vehicle.VehicleSprite)sprites;
        }).ToArray());
        car.AddComponent<AnimatedSprite>();
        Child(car, "Icons").AddComponent<GridTileIconManager>();
        // This reads the vehicle's private icon manager field, then gives that manager the
        // festival hint balloon as its only icon prefab.
        var carIcons = (GridTileIconManager)typeof(Vehicle).GetField("_gridTileIconManager", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(vehicle);
        var hintBalloon = Child(prefabs, "FestivalHintBalloon").AddComponent<FestivalHintBalloonView>();
        Set(carIcons, "_iconPrefabs", new[] { new GridTileIconManager.IconPrefab { type = GridTileIconType.FestivalHintBalloon, prefab = hintBalloon } });
        FestivalPopupPrefabs(prefabs);
        ShopPopupPrefab(prefabs);
        // The car is the only civilian vehicle the traffic manager spawns.
        traffic.civilianPrefabs = new[] { car };

        var horse = Child(prefabs, "Horse");
        horse.AddComponent<SpriteRenderer>();
        // One definition per Vehicle.Direction value. East maps to (1, 0), West to (-1, 0), South
        // to (0, 1), North to (0, -1), and any other value to (0, 0).
        horse.AddComponent<PELNEZAAnimatedCreature>().directions = Enum.GetValues(typeof(Vehicle.Direction)).Cast<Vehicle.Direction>()
            .Select(d => new PELNEZAAnimatedCreature.DirectionDefinition { directionEnum = d, vectorDir = new Vector2(d == Vehicle.Direction.East ? 1 : d == Vehicle.Direction.West ? -1 : 0, d == Vehicle.Direction.South ? 1 : d == Vehicle.Direction.North ? -1 : 0) }).ToArray();
        horse.AddComponent<PELNEZAMovingUnit>()._movementSpeed = 1;
        horse.AddComponent<Boid>();
        horse.AddComponent<MirrorWalkAnimator>();
        // Horses are attached to grass cells only. The animal manager below keeps three of them.
        horse.AddComponent<AttachedElementTypeList>().elementTypes = new[] { SurfaceType.Grass };
        var animals = Child(island, "Animals").AddComponent<PELNEZAAnimalManager>();
        animals.animalCount = 3;
        Set(animals, "horsePrefabs", new[] { horse });

        var sea = Child(island, "Sea");
        sea.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "sea" };
        // The sea sprite and the beach sprite are each tiled twice across.
        sea.AddComponent<WaterTiler>().tilesX = 2;
        var beach = Child(island, "Beach");
        beach.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "beach" };
        beach.AddComponent<BeachTiler>().tilesX = 2;
        var disaster = Child(island, "Disasters").AddComponent<PELNEZADisasterManager>();
        // Waves come on water cells. Each wave is a 1x1 tile that takes one of sixteen sprites,
        // wave0 through wave15.
        disaster.elementType = SurfaceType.Water;
        disaster.prefab = Child(prefabs, "Wave");
        // The left side runs first and adds the GridTile. The right side then finds that same
        // component, so the chained assignment sets both sizes of the one tile to 1.
        disaster.prefab.AddComponent<GridTile>().gridSizeU = disaster.prefab.GetComponent<GridTile>().gridSizeV = 1;
        disaster.prefab.AddComponent<SpriteRenderer>();
        disaster.sprites = Enumerable.Range(0, 16).Select(i => new Sprite { name = "wave" + i }).ToArray();
        var bird = Child(island, "Bird");
        bird.AddComponent<PELNEZAPlayOnClick>();
        Child(island, "Sparkles").AddComponent<SpawnedParticles>();

        // Activation wakes every component of the island, with all of its fields already set.
        island.SetActive(true);
        return city;
    }

    private static AchievementDefinition Achievement(AchievementType type, params AchievementLevel[] levels)
    {
        // For example, AchievementType.Speedups gives the Key "Speedups" and the singular title
        // key "achievement.speedups". The plural key appends "s" to the singular one.
        var key = "achievement." + type.ToString().ToLower();
        return new AchievementDefinition { Key = type.ToString(), TitleSingular = key, TitlePlural = key + "s", Levels = levels.ToList() };
    }

    /// <summary>
    /// Makes an n-by-n building template named after the building, with a sprite of the same name
    /// and a lower-cased string reference (for example, "House" gives "house"). It needs the given
    /// surface type. The GridTile is not added here: it has to come with T, or tile is null on the
    /// next line.
    /// </summary>
    private static GameObject BuildingPrefab<T>(GameObject prefabs, string name, int size, SurfaceType surface) where T : PELNEZABuilding
    {
        var prefab = Child(prefabs, name);
        prefab.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
        prefab.AddComponent<T>().stringReference = name.ToLower();
        var tile = prefab.GetComponent<GridTile>();
        tile.gridSizeU = tile.gridSizeV = size;
        tile.requiredGridType = (int)surface;
        Child(prefab, "Icons").AddComponent<GridTileIconManager>();
        return prefab;
    }

    /// <summary>
    /// The festival park: an attraction of each kind, which appear as its construction advances.
    /// </summary>
    private static GameObject FestivalParkPrefab(GameObject prefabs)
    {
        // A 3x3 festival building on grass. It comes from BuildingPrefab, so it already has the
        // icon manager made there.
        var park = BuildingPrefab<FestivalBuilding>(prefabs, "funFairFestival1_building", 3, SurfaceType.Grass);
        // The entrance's tokens have icons of their own, apart from the park's (its first icon manager).
        UnityEngine.Object.DestroyImmediate(park.transform.Find("_entranceGridTileIconManager").gameObject);
        Set(park.GetComponent<FestivalBuilding>(), "_entranceGridTileIconManager", Child(park, "EntranceIcons").AddComponent<GridTileIconManager>());
        // One child per FestivalBuildingChildType, in enum order. The i-th child appears from 0.25
        // × i of construction: 0, 0.25, 0.5 and 0.75 for the first four.
        Set(park.GetComponent<FestivalBuilding>(), "_children", Enum.GetValues(typeof(FestivalBuildingChildType)).Cast<FestivalBuildingChildType>().Select((type, i) =>
        {
            var child = Child(park, type.ToString()).AddComponent<FestivalBuildingChild>();
            Set(child, "_type", type);
            Set(child, "_minConstructionCompletionPercentage", 0.25f * i);
            Set(child, "_spriteRenderers", new[] { child.gameObject.AddComponent<SpriteRenderer>() });
            return child;
        }).ToArray());
        return park;
    }

    /// <summary>
    /// The festival popup with its stars of the three deliveries, and the delivery intro with its
    /// character message.
    /// </summary>
    private static void FestivalPopupPrefabs(GameObject prefabs)
    {
        var popups = SingletonMonobehaviour<PopupManager>.Instance.PopupPrefabs;
        var festivalPopup = Child(prefabs, "FestivalPopup").AddComponent<FestivalPopupView>();
        // One tab object per FestivalPopupTab name, in the enum's order, under the tab view.
        festivalPopup.TabView.SetTabs(Enum.GetNames(typeof(FestivalPopupTab)).Select(name => Child(festivalPopup.TabView.gameObject, name)).ToArray());
        var delivery = (DeliveryContent)festivalPopup.GetContent(FestivalPopupTab.Delivery);
        // The in-progress delivery view and the completed delivery view each get three reward
        // stars, Star1 to Star3. Each star has an Image and a Tweener.
        foreach (var field in new[] { "_deliveryProgress", "_deliveryCompletedProgress" })
        {
            var progress = (FestivalDeliveryProgress)typeof(DeliveryContent).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(delivery);
            Set(progress, "_deliveryProgressItems", Enumerable.Range(1, 3).Select(i =>
            {
                // The item is held as object so that the Set calls change the very item that is
                // returned, as with the vehicle sprites.
                object item = new FestivalDeliveryProgress.DeliveryProgressItem();
                var star = Child(progress.gameObject, "Star" + i);
                Set(item, "_rewardStar", star.AddComponent<UnityEngine.UI.Image>());
                Set(item, "_starTweener", star.AddComponent<Tweening.Tweener>());
                return (FestivalDeliveryProgress.DeliveryProgressItem)item;
            }).ToArray());
        }
        // The popup manager opens this template for FestivalPopupState.
        popups[typeof(FestivalPopupState)] = festivalPopup.gameObject;

        var deliveryIntro = Child(prefabs, "FestivalDeliveryIntroPopup").AddComponent<FestivalDeliveryIntroPopupView>();
        var message = Child(prefabs, "DeliveryCharacterMessage").AddComponent<FestivalDeliveryCharacterMessageView>();
        // The text typer goes on the object of the message's private label, so the typing effect
        // drives that label.
        var label = (LocalizedText)typeof(FestivalDeliveryCharacterMessageView).GetField("_messageLabel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(message);
        Set(message, "_textTyper", label.gameObject.AddComponent<TextTyper>());
        Set(deliveryIntro, "_deliveryMessagePrefabs", new[] { message });
        popups[typeof(FestivalDeliveryIntroPopupState)] = deliveryIntro.gameObject;
    }

    /// <summary>
    /// The shop popup with a tab for each of the shop's menus.
    /// </summary>
    private static void ShopPopupPrefab(GameObject prefabs)
    {
        var shopPopup = Child(prefabs, "ShopPopup").AddComponent<ShopPopupView>();
        // One tab object per ShopMenuTabs name, in the enum's order. The template is then
        // registered for ShopPopupState.
        shopPopup.TabView.SetTabs(Enum.GetNames(typeof(ShopMenuTabs)).Select(name => Child(shopPopup.TabView.gameObject, name)).ToArray());
        SingletonMonobehaviour<PopupManager>.Instance.PopupPrefabs[typeof(ShopPopupState)] = shopPopup.gameObject;
    }

    /// <summary>
    /// A 1x1 road template for the given surface: the plain road for any land, the bridge for
    /// water. Unlike BuildingPrefab, this adds its GridTile and Serializing components itself.
    /// </summary>
    private static GameObject RoadPrefab(GameObject prefabs, string name, SurfaceType surface)
    {
        var prefab = Child(prefabs, name);
        prefab.AddComponent<SpriteRenderer>();
        var tile = prefab.AddComponent<GridTile>();
        tile.gridSizeU = tile.gridSizeV = 1;
        tile.requiredGridType = (int)surface;
        prefab.AddComponent<Road>();
        prefab.AddComponent<Serializing>();
        return prefab;
    }

    /// <summary>
    /// The child follows its parent, so under an inactive root it stays inactive in the hierarchy.
    /// </summary>
    private static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    /// <summary>
    /// Fills a field that the scene file sets.
    /// </summary>
    private static void Set(object target, string field, object value)
    {
        // The field is looked up on the target's runtime type. A private field declared in a base
        // class is not found this way. A name that is not found gives null, and the call then
        // throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
