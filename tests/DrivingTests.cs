using UnityEngine;
using Xunit;

// The engine stand-in is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DrivingTests
{
    [Fact]
    public void OpponentSlowsInsideBrakeZoneAndSpeedsUpAfter()
    {
        var scene = FreeDriveScene.Build();
        var car = scene.opponent.GetComponent<RCC_CarControllerSimple>();
        Host.Run(6);
        Assert.True(car.speed > 90);
        while (car.transform.position.z < 195) Host.Frame();
        Assert.InRange(car.speed, 25, 35);
        Host.Run(5);
        Assert.True(car.transform.position.z > 200 && car.speed > 90);
    }
}
