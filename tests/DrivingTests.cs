/*
 * Each test starts a run with Drive and then moves time and input forward with Do commands or
 * Program.Run frame counts. It checks positions, HUD labels, game state and the captured log. The
 * helpers take an object from a pool and place it ahead of the bus: PickupAhead in the bus's lane
 * and CoinsAhead at a given x. Several tests write road numbers, row and lane flags or pool lists
 * by hand to force one branch of a generator. Those tests rely on the generators reading these
 * public members on their next call.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;
using Xunit;
using static ObstacleProperties.ObstacleTypes;

/// <summary>The game scene's road: driving, steering, nitro, obstructions, coins, pickups, obstacles, passengers.</summary>
public class DrivingTests : GameTest
{
    /// <summary>
    /// Read afresh on each use, so it always follows the bus's current controller.
    /// </summary>
    private CarController Drive0 { get { return Bus.ThisPlayerMovement.CarControllerScript; } }

    private static GameObject PickupAhead(PickupProperties.PickupTypes type, float ahead = 12f)
    {
        // First throws if no pickup of this type is still in the pool, for example when all of
        // them are already placed.
        GameObject pickup = PickupGenerator.Instance.PickupPoolList.First(p => p.GetComponent<PickupProperties>().PickupType == type);
        PickupGenerator.Instance.Activate(pickup, Bus.transform.position + new Vector3(0f, 0f, ahead));
        return pickup;
    }

    private static GameObject CoinsAhead(int group, float x, float ahead = 15f)
    {
        // The group is found by object name. x is an absolute lane position, while z is measured
        // from the bus.
        GameObject coins = EngineHost.Scene().First(go => go.name == "CoinGroup" + group);
        CoinGenerator.Instance.Activate(coins, new Vector3(x, 0f, Bus.transform.position.z + ahead));
        return coins;
    }

    [Fact]
    public void TheBusSpeedsUpToItsTopSpeedAndTheHudFollows()
    {
        Drive();
        Do("wait 6");
        // After 6 s the HUD shows the top speed, and the distance label is the bus's z rounded to
        // whole metres plus " m".
        Assert.Equal("100 Km", Label("SpeedLabel"));
        float z = Bus.transform.position.z;
        Assert.Equal(Mathf.RoundToInt(z) + " m", Label("DistanceLabel"));
        // The camera must trail the bus by between 8 and 60 m.
        Assert.InRange(Camera.main.transform.position.z, z - 60f, z - 8f);
        Do("wait 1");
        // At 100 km/h the bus covers 100000 / 3600 ≈ 27.8 m in one second, hence the 27 to 29 m
        // window.
        Assert.InRange(Bus.transform.position.z - z, 27f, 29f);
    }

    [Fact]
    public void RoadPartsAreLaidAheadRecycledBehindAndThemesComeInOrder()
    {
        Drive();
        var themes = new List<string> { ThemeGenerator.Instance.CurrentTheme.ThemeName };
        // Runs 1200 single frames and appends a theme name only when it differs from the last one
        // recorded. The list is therefore the order in which themes take over, not a count per
        // frame.
        for (int i = 0; i < 1200; i++)
        {
            Program.Run(1);
            string name = ThemeGenerator.Instance.CurrentTheme.ThemeName;
            if (themes.Last() != name) themes.Add(name);
        }
        Assert.Equal(new[] { "Bridge", "Forest", "City", "Bridge" }, themes.Take(4));
        float z = Bus.transform.position.z;
        RoadBehaviour[] active = EngineHost.Scene().Where(go => go.activeInHierarchy).Select(go => go.GetComponent<RoadBehaviour>()).Where(r => r != null).ToArray();
        // Exactly five road parts must be active. Each must lie no more than 50 m behind the
        // camera, and at least one must reach more than 40 m past the bus.
        Assert.Equal(5, active.Length);
        Assert.All(active, r => Assert.True(r.transform.position.z + 50f >= Camera.main.transform.position.z));
        Assert.Contains(active, r => r.transform.position.z > z + 40f);
    }

    [Fact]
    public void DistanceAchievementsAreReportedAtTheirBands()
    {
        Drive();
        // At 1999 m no achievement is logged. Each later position is held for one frame, which
        // must be enough for its band to be reported.
        Bus.transform.position = new Vector3(0f, 0f, 1999f);
        Program.Run(1);
        Assert.DoesNotContain("achievement:", Log.ToString());
        foreach (int metres in new[] { 2000, 5000, 10000 })
        {
            Bus.transform.position = new Vector3(0f, 0f, metres);
            Program.Run(1);
        }
        string log = Log.ToString();
        // The Social stub logs a line only when an achievement's progress changes, so each band
        // appears once, at 100%.
        Assert.Contains("achievement: YOUR_ACHIEVEMENT_2000M_ID 100%", log);
        Assert.Contains("achievement: YOUR_ACHIEVEMENT_5000M_ID 100%", log);
        Assert.Contains("achievement: YOUR_ACHIEVEMENT_10000M_ID 100%", log);
    }

    [Fact]
    public void ArrowButtonsMoveAndLeanTheBusUntilReleased()
    {
        Drive();
        Quaternion upright = Bus.GetComponent<CarUserControl>().initialRotation;
        // The lean is measured on the body transform against the rotation CarUserControl recorded
        // at start. Holding right for 0.5 s must lean it 9 to 10.5 degrees.
        Do("click ButtonLeft", "press ButtonRight", "wait 0.5");
        Assert.InRange(Bus.transform.position.x, 1.5f, 2.5f);
        Assert.InRange(Quaternion.Angle(upright, Bus.GetComponent<CarUserControl>().bodyT.localRotation), 9f, 10.5f);
        Do("release ButtonRight", "wait 0.5");
        float x = Bus.transform.position.x;
        Do("wait 0.5");
        // After release and 0.5 s to settle, x must not change over the next 0.5 s, and the body
        // must be back within 1 degree of upright.
        Assert.Equal(x, Bus.transform.position.x);
        Assert.True(Quaternion.Angle(upright, Bus.GetComponent<CarUserControl>().bodyT.localRotation) < 1f);
        Do("press ButtonLeft", "wait 1");
        Assert.True(Bus.transform.position.x < x - 3f);
    }

    [Fact]
    public void TiltSteersWhenTiltIsChosen()
    {
        // The input choice is written before Drive so that the run starts with tilt. Active
        // returning null shows the arrow buttons are hidden.
        PlayerPrefs.SetInt("InputType", (int)InputControls.InputTypes.Acceleration);
        Drive();
        Assert.Null(Active("Arrows"));
        // A tilt of -0.5 held for 0.5 s moves the bus to between -2.5 and -1.5 on x.
        Do("tilt -0.5", "wait 0.5");
        Assert.InRange(Bus.transform.position.x, -2.5f, -1.5f);
        Do("tilt 0", "wait 0.2");
        float x = Bus.transform.position.x;
        Do("wait 0.5");
        // With tilt back at 0, x must hold to 2 decimals.
        Assert.Equal(x, Bus.transform.position.x, 2);

        ObstacleAhead(RoadBlock);
        // After the road block crash, tilting again must no longer move the bus.
        Do("wait 1", "tilt -0.5", "wait 0.5");
        Assert.Equal(x, Bus.transform.position.x, 2);
    }

    [Fact]
    public void TouchingTheBorderSlowsTheBus()
    {
        Drive();
        Do("wait 3", "press ButtonRight");
        float before = Drive0.speed;
        // Holds right until x reaches 5.1 or 200 frames pass, then runs 3 more frames. Speed must
        // by then be more than 10 below the speed read before steering.
        for (int i = 0; i < 200 && Bus.transform.position.x < 5.1f; i++) Program.Run(1);
        Program.Run(3);
        Assert.True(Drive0.speed < before - 10f);
    }

    [Fact]
    public void NitroRaisesTopSpeedWithFogForItsDurationAndTheButtonRefills()
    {
        Drive();
        Do("wait 3", "click ActivateNitro");
        // Nitro raises the top speed from 100 to 140 and turns fog on. It disables the button and
        // empties its fill to below 0.1.
        Assert.Equal(140f, Drive0.m_Topspeed);
        Assert.True(RenderSettings.fog);
        Assert.False(UIManager.Instance.NitroButton.isEnabled);
        Assert.True(UIManager.Instance.NitroButton.GetComponent<UISprite>().fillAmount < 0.1f);
        // Speed must still be above 100 at 3.5 s. At 4.5 s the top speed must be back to 100 and
        // nitro off. By 6.5 s the button must be enabled, its fill at 1 and fog off.
        Do("wait 3.5");
        Assert.True(Drive0.speed > 100f);
        Do("wait 1");
        Assert.Equal(100f, Drive0.m_Topspeed);
        Assert.False(PlayerCarData.IsNitroActive);
        Do("wait 2");
        Assert.True(UIManager.Instance.NitroButton.isEnabled);
        Assert.Equal(1f, UIManager.Instance.NitroButton.GetComponent<UISprite>().fillAmount);
        Assert.False(RenderSettings.fog);
    }

    [Fact]
    public void SwipeUpAndTheNitroPickupFireNitro()
    {
        Drive();
        // A swipe up sets the Nitro action state, and 4.5 s later the state must be back to
        // Default.
        Do("swipe up");
        Assert.Equal(PlayerMovement.ActionStates.Nitro, Bus.ThisPlayerMovement.ActionState);
        Do("wait 4.5");
        Assert.Equal(PlayerMovement.ActionStates.Default, Bus.ThisPlayerMovement.ActionState);
        PickupAhead(PickupProperties.PickupTypes.Nitro);
        Do("wait 1");
        Assert.Equal(PlayerMovement.ActionStates.Nitro, Bus.ThisPlayerMovement.ActionState);
    }

    [Fact]
    public void NewRoadPartsGetObstaclesCoinsAndPickupsOnTheGrid()
    {
        Drive(obstacles: true);
        for (int i = 0; i < 4; i++) ThemeGenerator.Instance.ActivateNextPart();
        // After four new parts, the two obstacle lists must hold at least four obstacles between
        // them. Fewer than four coin groups and pickups must be left in their pools.
        Assert.True(ObstacleGenerator.Instance.ObstaclesInUse.Count + ObstacleGenerator.Instance.ObstacleInUseWithoutBridge.Count >= 4);
        Assert.True(CoinGenerator.Instance.CoinPoolList.Count < 4);
        Assert.True(PickupGenerator.Instance.PickupPoolList.Count < 4);
        var lanes = new[] { -4.5f, -1.5f, 0f, 1.5f, 4.5f };
        foreach (GameObject o in ObstacleGenerator.Instance.ObstaclesInUse.Concat(ObstacleGenerator.Instance.ObstacleInUseWithoutBridge))
            Assert.Contains(o.transform.position.x, lanes);

        GameObject first = ObstacleGenerator.Instance.ObstaclesInUse.Concat(ObstacleGenerator.Instance.ObstacleInUseWithoutBridge).First();
        // An obstacle moved 20 m behind the camera must be inactive one frame later.
        first.transform.position = new Vector3(first.transform.position.x, 0f, Camera.main.transform.position.z - 20f);
        Program.Run(1);
        Assert.False(first.activeSelf);

        // A slowing-down drawn for a full row is not placed on the cell the last placement left.
        ClearObstructions();
        GameObject bump = EngineHost.Scene().First(go => go.GetComponent<ObstacleProperties>() is ObstacleProperties p
                                                         && p.ObstacleType == SlowingDown && !p.IsWithoutBridgeList);
        // The bump is put back in the pool by hand so the draw can pick it. All four rows are then
        // marked full before generation is allowed.
        ObstacleGenerator.Instance.ObstaclePoolList.Add(bump);
        ThemeGenerator.Instance.CurrentPart.IsRowsFull = new[] { true, true, true, true };
        ObstructionSystem.Instance.CanGenerateObstacle = true;
        ObstacleGenerator.Instance.Generate(Vector3.zero);
        Assert.False(bump.activeSelf);

        // While bridges are held back on a road that allows them, no draw ends on a bridge.
        ObstacleGenerator gen = ObstacleGenerator.Instance;
        ThemeGenerator themes = ThemeGenerator.Instance;
        while (themes.CurrentTheme.ThemeName.Contains("Bridge")) themes.ActivateNextPart();
        // Every inactive obstacle except traffic offices goes back to the pool its
        // IsWithoutBridgeList flag names, so each draw has the full set to choose from.
        foreach (GameObject o in EngineHost.Scene().Where(go => go.GetComponent<ObstacleProperties>() is ObstacleProperties p && !go.activeSelf && p.ObstacleType != TrafficOffice))
            (o.GetComponent<ObstacleProperties>().IsWithoutBridgeList ? gen.ObstaclePoolWithoutBridge : gen.ObstaclePoolList).Add(o);
        for (int i = 0; i < 20; i++)
        {
            // Each round starts from the same state: a new bool[4] is all false, so every row and
            // lane is free. Bridges are held back from the current road number, and
            // RecycleAllObstacles clears the placed obstacles before the next round.
            themes.CurrentPart.IsRowsFull = new bool[4];
            themes.CurrentPart.IsLanesFull = new bool[4];
            gen.CanBridgeGenerate = false;
            gen.BridgeGeneratedRoadNum = themes.GeneratedRoadNumber;
            gen.Generate(Vector3.zero);
            Assert.NotEqual(Bridge, gen.SelectedObstacle.GetComponent<ObstacleProperties>().ObstacleType);
            gen.RecycleAllObstacles();
        }

        // A pool whose only pickup is locked for this road places nothing, and does not hang.
        PickupGenerator pickups = PickupGenerator.Instance;
        while (pickups.PickupPoolList.Count > 1) pickups.Activate(pickups.PickupPoolList[1], Vector3.zero);
        // The loop above ends only because Activate takes each placed pickup out of
        // PickupPoolList, leaving one pickup.
        GameObject locked = pickups.PickupPoolList[0];
        // A road number five past the current one keeps this pickup locked for the current road.
        locked.GetComponent<PickupProperties>().GenerateAfterRoadNumber = themes.GeneratedRoadNumber + 5;
        // Wait(5000) returns false if Generate has not returned within 5 s, so a hang fails the
        // test instead of stopping the run.
        Assert.True(System.Threading.Tasks.Task.Run(() => pickups.Generate(Vector3.zero)).Wait(5000));
        Assert.False(locked.activeSelf);
    }

    [Fact]
    public void AReusedRoadPartIsFilledFromEmptyCells()
    {
        Drive();
        RoadBehaviour part = EngineHost.Scene().First(go => go.name == "CityRoad0").GetComponent<RoadBehaviour>();
        // Runs up to 1000 frames until the CityRoad0 part is deactivated, then checks that its
        // RoadBehaviour was disabled too.
        for (int i = 0; i < 1000 && part.gameObject.activeSelf; i++) Program.Run(1);
        Assert.False(part.enabled);
        part.IsRowsFull = new[] { true, true, true, true };
        part.IsLanesFull = new[] { true, true, true, true };
        // With every row and lane marked full, the part must come back with at least one free row.
        // The flags are therefore reset when the part is reused.
        for (int i = 0; i < 1000 && !part.gameObject.activeSelf; i++) Program.Run(1);
        Assert.Contains(false, part.IsRowsFull);
    }

    [Fact]
    public void ASaverRoadThatFallsOnABridgeEndComesOnTheNextRoadAndObstructionsGoOn()
    {
        Drive(obstacles: true);
        ThemeGenerator themes = ThemeGenerator.Instance;
        PassengerSaverGenerator gen = PassengerSaverGenerator.Instance;
        while (themes.CurrentTheme.ThemeName != "Bridge" || themes.currentPartNumber != 0) themes.ActivateNextPart();
        // The bridge's middle part is the first road due a saver, so it picks the bridge's end.
        gen.LastGeneratedRoadNumber = themes.GeneratedRoadNumber - gen.SelectedRoadNumber - 10;
        // The line above sets LastGeneratedRoadNumber so that SelectedRoadNumber +
        // LastGeneratedRoadNumber + 10, the sum the saver test below reads as due, equals the
        // current road number. For example, Selected 3 at road 20 gives Last 7, and 3 + 7 + 10 =
        // 20. The next two parts must still select no saver.
        themes.ActivateNextPart();
        themes.ActivateNextPart();
        Assert.Null(gen.SelectedPassengerSaver);
        themes.ActivateNextPart();
        // On the third part the saver is placed: the road number it records is the new one and the
        // saver is active.
        Assert.Equal(themes.GeneratedRoadNumber, gen.LastGeneratedRoadNumber);
        Assert.True(gen.SelectedPassengerSaver.activeSelf);

        // Obstructions must keep being placed on the part after the saver's road.
        int placed = ObstructionSystem.Instance.GeneratedObstacleCount;
        themes.ActivateNextPart();
        Assert.True(ObstructionSystem.Instance.GeneratedObstacleCount > placed);
    }

    [Fact]
    public void ObstructionSlotsTurnIntoCoinsAndPickupsAtTheirThresholds()
    {
        Drive();
        ObstructionSystem slots = ObstructionSystem.Instance;
        // Six obstacles already counted, neither a coin nor a pickup placed yet, and one object
        // per road. The four calls must give coin, pickup, obstacle, obstacle.
        slots.GeneratedObstacleCount = 6;
        slots.IsCoinGenerated = false;
        slots.IsPickupGenerated = false;
        slots.MaxObjCountPerRoad = 1;
        var types = new List<ObstructionSystem.ObstructionTypes>();
        for (int i = 0; i < 4; i++)
        {
            slots.GenerateObstructions();
            types.Add(slots.CurrentObstructionType);
        }
        Assert.Equal(new[] { ObstructionSystem.ObstructionTypes.Coin, ObstructionSystem.ObstructionTypes.Pickup,
                             ObstructionSystem.ObstructionTypes.Obstacle, ObstructionSystem.ObstructionTypes.Obstacle }, types);
        // Only the two obstacle draws add to the count, which takes it from 6 to 8.
        Assert.Equal(8, slots.GeneratedObstacleCount);
    }

    [Fact]
    public void DrivingThroughCoinsCollectsThemIntoTheCurrentAndTotalCounts()
    {
        // The total starts at 10. Two passes through group 1 give 5 coins each, and after the
        // crash the total is 10 + 10 = 20.
        PlayerPrefs.SetInt("TotalCoin", 10);
        Drive();
        CoinsAhead(1, 0f);
        Do("wait 2");
        Assert.Equal(5, CoinSystem.Instance.CurrentCoinCountGo);
        Assert.Equal("5", Label("CoinLabel"));
        Assert.Contains("sound: CollectCoin", Log.ToString());
        Do("wait 3");
        // Three seconds after the bus passes, the group must be back in the coin pool and can be
        // placed again.
        Assert.Contains(EngineHost.Scene().First(go => go.name == "CoinGroup1"), CoinGenerator.Instance.CoinPoolList);
        CoinsAhead(1, 0f);
        Do("wait 2");
        Assert.Equal(10, CoinSystem.Instance.CurrentCoinCountGo);

        ObstacleAhead(RoadBlock);
        Do("wait 1");
        Assert.Equal(20, PlayerPrefs.GetInt("TotalCoin"));
        Assert.Equal("20", Label("TotalCoinLabel"));
    }

    [Fact]
    public void DoubleCoinsAndTheDoubleCoinPickupDoubleTheCount()
    {
        Drive();
        CoinsAhead(4, 0f);
        Do("wait 2");
        Assert.Equal(10, CoinSystem.Instance.CurrentCoinCount);
        PickupAhead(PickupProperties.PickupTypes.DoubleCoin);
        Do("wait 1");
        CoinsAhead(1, 0f);
        Do("wait 2");
        // With the double-coin pickup active, group 1, worth 5 on its own in the test above, takes
        // the count from 10 to 20. By 6 s later the multiplier must be back to 1.
        Assert.Equal(20, CoinSystem.Instance.CurrentCoinCount);
        Do("wait 6");
        Assert.Equal(1, CoinSystem.Instance.CoinCostMultiplier);
    }

    [Fact]
    public void TheMagnetPullsInCoinsFromAnotherLaneForItsDuration()
    {
        Drive();
        CoinsAhead(2, 4.5f);
        Do("wait 2");
        // Coins in the lane at x 4.5 are not collected by a bus driving straight on.
        Assert.Equal(0, CoinSystem.Instance.CurrentCoinCount);

        PickupAhead(PickupProperties.PickupTypes.Magnet);
        Do("wait 1");
        Assert.True(Bus.MagnetActiveCollider.enabled);
        CoinsAhead(1, 4.5f, 20f);
        Do("wait 2");
        // With the magnet on, the same lane gives group 1's 5 coins. 6 s later the magnet and its
        // collider must be off.
        Assert.Equal(5, CoinSystem.Instance.CurrentCoinCount);
        Do("wait 6");
        Assert.False(PickupControls.Instance.IsMagnetActive);
        Assert.False(Bus.MagnetActiveCollider.enabled);
    }

    [Fact]
    public void TheShieldIgnoresObstaclesForItsDuration()
    {
        Drive();
        PickupAhead(PickupProperties.PickupTypes.Shield);
        Do("wait 1");
        Assert.True(Bus.ShieldGo.activeSelf);
        Assert.Contains("sound: ShieldPickup", Log.ToString());
        ObstacleAhead(BrokenCar);
        // A broken car hit while shielded must leave the game Playing.
        Do("wait 1");
        Assert.Equal(GameStateManager.GameStates.Playing, State);
        Do("wait 6.5");
        Assert.False(Bus.ShieldGo.activeSelf);
        // Once the shield is gone after 7.5 s, the same obstacle type sends the game to the repair
        // menu.
        ObstacleAhead(BrokenCar);
        Do("wait 1");
        Assert.Equal(GameStateManager.GameStates.RepairCarMenu, State);
    }

    [Theory]
    [InlineData("Traffic")]
    [InlineData("Bridge")]
    [InlineData("BrokenCar")]
    [InlineData("BusStation")]
    [InlineData("RoadBlock")]
    public void HardObstaclesCrashTheBusIntoTheRepairMenu(string type)
    {
        Drive();
        Do("wait 2");
        // The inline name is parsed to the obstacle type, which is placed 8 m ahead after 2 s of
        // speeding up.
        ObstacleAhead(System.Enum.Parse<ObstacleProperties.ObstacleTypes>(type), 8f);
        Do("wait 1");
        Assert.Equal(GameStateManager.GameStates.RepairCarMenu, State);
        Assert.Equal(UIManager.Menus.RepairCarMenu, Menu);
        Assert.Equal(PlayerMovement.ActionStates.Crash, Bus.ThisPlayerMovement.ActionState);
        // A hard crash must stop the bus dead, as well as switching state, menu and action state.
        Assert.Equal(0f, Drive0.speed);
        Assert.Contains("sound: ObstacleCrash", Log.ToString());
    }

    [Fact]
    public void TheTrafficOfficeOnTheForestRoadCrashesTheBusWithItsSound()
    {
        Drive();
        Do("press ButtonLeft", "wait 0.8", "release ButtonLeft");
        // After steering left for 0.8 s, runs up to 1000 frames until the state leaves Playing.
        // The crash must come between 290 and 300 m, with both the office's sound and the crash
        // sound logged.
        for (int i = 0; i < 1000 && State == GameStateManager.GameStates.Playing; i++) Program.Run(1);
        Assert.Equal(GameStateManager.GameStates.RepairCarMenu, State);
        Assert.InRange(Bus.transform.position.z, 290f, 300f);
        Assert.Contains("sound: TrafficOffice", Log.ToString());
        Assert.Contains("sound: ObstacleCrash", Log.ToString());
    }

    [Fact]
    public void SlowingDownStumblesTheBusWithoutACrash()
    {
        Drive();
        Do("wait 4");
        ObstacleAhead(SlowingDown, 8f);
        // A bump placed 8 m ahead after 4 s must put the bus in Stumble within 0.5 s. Speed must
        // be below 80 a second later, and the state Default with no crash a second after that.
        Do("wait 0.5");
        Assert.Equal(PlayerMovement.ActionStates.Stumble, Bus.ThisPlayerMovement.ActionState);
        Do("wait 1");
        Assert.True(Drive0.speed < 80f);
        Do("wait 1");
        Assert.Equal(PlayerMovement.ActionStates.Default, Bus.ThisPlayerMovement.ActionState);
        Assert.Equal(GameStateManager.GameStates.Playing, State);
    }

    [Fact]
    public void OilReversesSteeringAndTheArrowsForAWhile()
    {
        Drive();
        ObstacleAhead(Oil, 8f);
        Do("wait 0.5");
        // Oil flips the input sign to -1, mirrors the left arrow to an x scale of -1 and tints its
        // pressed colour red. Holding right must then move the bus left.
        Assert.Equal(-1, InputControls.Instance.InputReverseValue);
        Assert.Equal(-1f, ObstacleControls.Instance.ArrowLeft.localScale.x, 0);
        Assert.Equal(Color.red, ObstacleControls.Instance.ButtonArrowLeft.pressed);
        float x = Bus.transform.position.x;
        Do("press ButtonRight", "wait 0.3", "release ButtonRight");
        Assert.True(Bus.transform.position.x < x);

        Do("wait 4");
        // After 4 more seconds the sign, arrow scale and colour must all be restored.
        Assert.Equal(1, InputControls.Instance.InputReverseValue);
        Assert.Equal(Vector3.one.x, ObstacleControls.Instance.ArrowLeft.localScale.x);
        Assert.Equal(Color.white, ObstacleControls.Instance.ButtonArrowLeft.pressed);
    }

    [Fact]
    public void TrafficDrivesOnAndStopsBehindAnObstacle()
    {
        Drive();
        // A car in the lane of the traffic office on the Forest road, 12 m behind it, once in view.
        GameObject office = EngineHost.Scene().First(go => go.GetComponent<ObstacleProperties>()?.ObstacleType == TrafficOffice);
        // Advances until the office is active and no more than 40 m ahead of the camera, with a
        // limit of 1000 frames. The car is then placed 12 m behind it.
        for (int i = 0; i < 1000 && (!office.activeInHierarchy || Camera.main.transform.position.z + 40f < office.transform.position.z); i++) Program.Run(1);
        GameObject car = ObstacleAhead(Traffic);
        car.transform.position = office.transform.position - new Vector3(0f, 0f, 12f);
        float z = car.transform.position.z;
        Do("wait 0.5");
        // The car must drive on by more than 3 m in 0.5 s. A second later it must be triggered and
        // stay put over the next 0.5 s.
        Assert.True(car.transform.position.z > z + 3f);

        Do("wait 1");
        Assert.True(car.GetComponent<TrafficBehaviour>().IsTriggered);
        float stopped = car.transform.position.z;
        Do("wait 0.5");
        Assert.Equal(stopped, car.transform.position.z);
    }

    [Fact]
    public void PassingTrafficCloselyAddsAStarThatVanishesAfterASecond()
    {
        Drive();
        GameObject car = ObstacleAhead(Traffic, 8f);
        // At x 2.6 with zero speed, the car is passed at close range without a hit. The star label
        // must show, and it must be gone 1.1 s later.
        car.transform.position = new Vector3(2.6f, 0f, car.transform.position.z);
        car.GetComponent<TrafficBehaviour>().CurrentSpeed = Vector3.zero;
        Do("wait 1");
        Assert.Equal(GameStateManager.GameStates.Playing, State);
        Assert.Equal("* overtaking star", Label("OvertakingStar(Clone)"));
        Do("wait 1.1");
        Assert.Null(Active("OvertakingStar(Clone)"));
    }

    [Fact]
    public void APassengerSaverComesAfterTheChosenRoadsAndSavesPassengersInItsArea()
    {
        Drive();
        PassengerSaverGenerator gen = PassengerSaverGenerator.Instance;
        // The road number at which the saver is due, which the road count must have passed by the
        // time a saver is active.
        int due = gen.SelectedRoadNumber + gen.LastGeneratedRoadNumber + 10;
        for (int i = 0; i < 3000 && !PassengerSaverControls.Instance.IsPassengerSaverActive; i++) Program.Run(1);
        Assert.True(PassengerSaverControls.Instance.IsPassengerSaverActive);
        Assert.True(ThemeGenerator.Instance.GeneratedRoadNumber > due);
        GameObject saver = gen.SelectedPassengerSaver;
        Assert.True(saver.activeSelf);
        // The expected sound depends on which saver was chosen: a helicopter or the other kind.
        Assert.Contains(saver.name == "Helicopter" ? "sound: HelicopterComing" : "sound: PickupComing", Log.ToString());

        Do("wait 1");
        // On entering the yellow area nothing is saved yet. Touching for 1.5 s must save at least
        // 5 passengers.
        Assert.True(PassengerSaverControls.Instance.InYellowArea);
        Assert.Equal(0, PassengerSaverControls.Instance.TotalSavedPassengerCount + PassengerSaverControls.Instance.SavedPassengerCount);
        Do("touch 1.5");
        Assert.True(PassengerSaverControls.Instance.TotalSavedPassengerCount + PassengerSaverControls.Instance.SavedPassengerCount >= 5);
        Assert.Contains("sound: PassengerThrow", Log.ToString());
        Do("wait 1.5");
        Assert.False(PassengerSaverControls.Instance.IsPassengerSaverActive);
        Assert.False(saver.activeSelf);
        Assert.Equal(GameStateManager.GameStates.Playing, State);
    }

    [Fact]
    public void ThePassengerSaverLeavesAfterItsDurationAndTouchingItCrashes()
    {
        Drive();
        // Raising the cap to 100 means the saver can leave only through its duration while being
        // touched for 7 s.
        PassengerSaverControls.Instance.MaxSavingPassenger = 100;
        for (int i = 0; i < 3000 && !PassengerSaverControls.Instance.IsPassengerSaverActive; i++) Program.Run(1);
        GameObject saver = PassengerSaverGenerator.Instance.SelectedPassengerSaver;
        Do("touch 7");
        Assert.True(PassengerSaverControls.Instance.IsPassengerSaverActive);
        Do("wait 1.2");
        Assert.False(PassengerSaverControls.Instance.IsPassengerSaverActive);
        // At least 10 saved must report the ten-saved achievement at 100%.
        Assert.True(PassengerSaverControls.Instance.TotalSavedPassengerCount >= 10);
        Assert.Contains("achievement: ACHIEVEMENT_ID_SAVED_10 100%", Log.ToString());

        for (int i = 0; i < 3000 && !PassengerSaverControls.Instance.IsPassengerSaverActive; i++) Program.Run(1);
        saver = PassengerSaverGenerator.Instance.SelectedPassengerSaver;
        // The button toward the saver follows the sign of its x. Steering the other way first
        // takes the bus out of the yellow area, then steering toward the saver must crash into it.
        string side = saver.transform.position.x < 0 ? "ButtonLeft" : "ButtonRight";
        string away = side == "ButtonLeft" ? "ButtonRight" : "ButtonLeft";
        Do("wait 2", "press " + away, "wait 0.5", "release " + away);
        Assert.False(PassengerSaverControls.Instance.InYellowArea);
        Do("press " + side, "wait 1.5");
        Assert.Equal(GameStateManager.GameStates.RepairCarMenu, State);
        Assert.Equal(saver, Bus.CrashedObstacle);
    }
}
