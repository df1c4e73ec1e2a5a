/*
 * Checks the car AI end to end: each test starts from FreeDriveScene.Build or Host.NewScene,
 * advances the simulation with Host.Frame or Host.Run, and asserts on the resulting speeds,
 * inputs, positions, layers and components. Cars built by the FreeDriveScene helpers come inactive
 * and are started through On, while the prepared scene of the first test is used as built. Speeds
 * are the km/h that RCC_CarControllerSimple reports, negative when backing up. Time.time and
 * positions are read straight from the shared engine state between frames.
 */
using UnityEngine;
using Xunit;

// The engine stand-in is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DrivingTests
{
    // Activates an object built inactive, as a loaded scene does.
    internal static T On<T>(T c) where T : Component
    {
        // Returning the same component lets a builder call be wrapped inline and still be used
        // afterwards.
        c.gameObject.SetActive(true);
        return c;
    }

    [Fact]
    public void OpponentSlowsInsideBrakeZoneAndSpeedsUpAfter()
    {
        var scene = FreeDriveScene.Build();
        var car = scene.opponent.GetComponent<RCC_CarControllerSimple>();
        // Six seconds must take the opponent past 90 km/h, so that the later reading near z 195
        // reflects slowing in the zone rather than a slow start.
        Host.Run(6);
        Assert.True(car.speed > 90);
        while (car.transform.position.z < 195) Host.Frame();
        // The 25 to 35 range expects the car to be held near a target of about 30 km/h, with slack
        // for the last frame's step.
        Assert.InRange(car.speed, 25, 35);
        Host.Run(5);
        // Five more seconds must carry it past z 200 and back above 90 km/h.
        Assert.True(car.transform.position.z > 200 && car.speed > 90);
    }

    [Fact]
    public void BrakeZoneLeavesCarsWithoutOpponentControlAlone()
    {
        Host.NewScene();
        var zone = On(FreeDriveScene.Box("BrakeZone", new Vector3(0, 0, 60), new Vector3(10, 4, 40), true)).gameObject.AddComponent<BrakeZone>();
        zone.targetSpeed = 30;
        var car = On(FreeDriveScene.Player(Vector3.zero)).GetComponent<RCC_CarControllerSimple>();
        while (car.transform.position.z < 75) Host.Frame();
        Assert.True(car.speed > 90);
    }

    [Fact]
    public void OpponentDrivesToItsTarget()
    {
        Host.NewScene();
        var ai = On(FreeDriveScene.Opponent(Vector3.zero, new Vector3(15, 0, 80)));
        float closest = float.MaxValue;
        // The closest approach over 500 frames is kept, so the car passes if it comes within 2
        // units at any frame, even if it moves on afterwards.
        for (int i = 0; i < 500; i++)
        {
            Host.Frame();
            closest = Mathf.Min(closest, Vector3.Distance(ai.transform.position, ai.target.position));
        }
        Assert.True(closest < 2);
    }

    [Fact]
    public void OpponentSlowsForHeadingGapAndSteersAwayFromSensorHits()
    {
        Host.NewScene();
        var ai = On(FreeDriveScene.Opponent(Vector3.zero, new Vector3(0, 0, 1000)));
        var car = ai.GetComponent<RCC_CarControllerSimple>();
        var box = On(FreeDriveScene.Box("Box", new Vector3(0, 0, -50), new Vector3(1, 1.5f, 1)));
        // Only boxes on the vehicle layer are seen by the sensors, so the box starts parked at z
        // -50, behind the car.
        box.gameObject.layer = GameSettings.vehicleLayer;
        // Angled sensors at 30 degrees reach 8, side sensors 2.5; each hit steers half avoidanceSensitivity away.
        foreach (var (position, steer) in new[] { (new Vector3(3, 0, 5.2f), -0.05f), (new Vector3(-3, 0, 5.2f), 0.05f), (new Vector3(2, 0, 0), -0.05f), (new Vector3(-2, 0, 0), 0.05f) })
        {
            // (3, 0, 5.2) lies 6 units out at atan(3 / 5.2) = 30 degrees to the right, within the
            // angled reach of 8, and (2, 0, 0) lies 2 units to the side, within 2.5. An obstacle
            // on the right gives -0.05, which means avoidanceSensitivity is 0.1.
            box.transform.position = ai.transform.position + position;
            Host.Frame();
            Assert.Equal(steer, car.steerInput, 3);
        }
        // Moving the box back behind the car clears every sensor so that the car can reach full
        // speed in the next 8 seconds.
        box.transform.position = new Vector3(0, 0, -50);
        Host.Run(8);
        Assert.True(car.speed > 95);
        // A target heading cautionAngle or more away from the car's caps it at cautionSpeed of maxspeed.
        ai.target.rotation = Quaternion.Euler(0, 90, 0);
        // Four seconds give the car time to slow from over 95 km/h and settle at the cap.
        Host.Run(4);
        Assert.InRange(car.speed, 28, 32);
    }

    [Fact]
    public void StuckOpponentReversesForThreeSecondsThenDrivesOn()
    {
        Host.NewScene();
        var ai = On(FreeDriveScene.Opponent(Vector3.zero, new Vector3(0, 0, 1000)));
        var car = ai.GetComponent<RCC_CarControllerSimple>();
        On(FreeDriveScene.Box("Wall", new Vector3(0, 0, 8), new Vector3(10, 3, 1))).gameObject.layer = GameSettings.vehicleLayer;
        while (car.brakeInput < 1) Host.Frame();
        float start = Time.time;
        // The car must have spent more than 3 simulated seconds before it starts to reverse.
        Assert.True(start > 3);
        Assert.Equal(0, car.gasInput);
        Host.Run(1.5f);
        // After 1.5 seconds of reversing, the car must be moving backwards at more than 5 km/h.
        Assert.True(car.speed < -5);
        while (car.gasInput == 0) Host.Frame();
        // Gas returns 2.9 to 3.2 seconds after reversing began: three seconds, with slack of a few
        // frames.
        Assert.InRange(Time.time - start, 2.9f, 3.2f);
    }

    [Fact]
    public void ParkedPoliceWakesOnlyWhenThePlayerHitsIt()
    {
        Host.NewScene();
        var police = On(FreeDriveScene.Police(new Vector3(0, 0, 30)));
        var truck = On(FreeDriveScene.Box("Truck", new Vector3(0, 0, 20), new Vector3(2, 2, 10)));
        // The truck spans z 15 to 25 and is pushed at 100 units a second toward the police at z
        // 30, so it strikes within the second. The police keeping PathWalkerCar and its position
        // shows that this hit from a non-player left it parked.
        truck.gameObject.AddComponent<Rigidbody>().velocity = new Vector3(0, 0, 100);
        Host.Run(1);
        Assert.NotNull(police.GetComponent<PathWalkerCar>());
        Assert.Equal(new Vector3(0, 0, 30), police.transform.position);
        // Deactivating the truck keeps it from touching the police again while the player
        // approaches.
        truck.gameObject.SetActive(false);

        // The player starts 60 units behind the police and is expected to run into it within the
        // next 5 seconds.
        var player = On(FreeDriveScene.Player(new Vector3(0, 0, -30)));
        Host.Run(5);
        Assert.Null(police.GetComponent<PathWalkerCar>());
        Assert.True(police.GetComponent<RCC_CarControllerSimple>().enabled && police.GetComponent<DrivingAI>().enabled);
        Assert.Equal(GameSettings.vehicleLayer, police.gameObject.layer);
        Assert.True(police.activeOnDynamic.activeSelf);
        // From 2 s on it aims along the path to the player, recalculated every 0.2 s.
        Host.Run(2);
        // Setting the player 15 units to the side and stopping it gives a fixed target. The
        // following 0.3 seconds cover at least one 0.2 second recalculation.
        player.transform.position = police.transform.position + new Vector3(15, 0, 0);
        player.GetComponent<RCC_CarControllerSimple>().gasInput = 0;
        player.GetComponent<Rigidbody>().velocity = Vector3.zero;
        Host.Run(0.3f);
        Assert.True(Vector3.Distance(police.targetPath.position, player.transform.position) < 1);
    }

    [Fact]
    public void WokenPoliceLosesHealthByImpactSpeedAndIsWreckedAtZero()
    {
        Host.NewScene();
        var police = On(FreeDriveScene.Police(new Vector3(0, 0, 30)));
        var player = On(FreeDriveScene.Player(new Vector3(0, 0, 22)));
        while (police.GetComponent<PathWalkerCar>() != null) Host.Frame();
        var wall = On(FreeDriveScene.Box("Wall", Vector3.zero, new Vector3(40, 40, 40)));
        var body = wall.gameObject.AddComponent<Rigidbody>();
        for (int hit = 1; hit <= 2; hit++)
        {
            // 600 relative speed costs 60 of the 100 health.
            Assert.NotNull(police.GetComponent<DrivingAI>());
            // The wall's near face lies 1.5 units beside the police (21.5 minus half of 40), so at
            // -600 it reaches the police within the two frames. Two such hits cost 120, more than
            // the 100 health.
            wall.transform.position = police.transform.position + new Vector3(21.5f, -1, 0);
            body.velocity = new Vector3(-600, 0, 0);
            Host.Frame();
            Host.Frame();
        }
        Assert.Null(police.GetComponent<DrivingAI>());
        Assert.Null(police.GetComponent<RCC_CarControllerSimple>());
        Assert.False(police.activeOnDynamic.activeSelf);
        Assert.True(police.onDestroy.activeSelf);
    }
}
