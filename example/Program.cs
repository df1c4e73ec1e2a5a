using System;
using System.Linq;
using UnityEngine;

// The start: does the engine's part. Builds the free-drive scene, runs about 20 s of frames and
// prints what happens every 2 s.
var scene = FreeDriveScene.Build();
var opponentCar = scene.opponent.GetComponent<RCC_CarControllerSimple>();
var policeCar = scene.police.gameObject;
for (int second = 2; second <= 20; second += 2)
{
    Host.Run(2);
    string police = policeCar.GetComponent<PathWalkerCarDynamicPolice>() == null ? "wrecked"
        : policeCar.GetComponent<PathWalkerCar>() == null ? "chasing, " + Vector3.Distance(policeCar.transform.position, scene.player.transform.position).ToString("F0") + " m from the player"
        : "parked";
    Console.WriteLine($"t={second,2}s  opponent {opponentCar.speed,5:F1} km/h at z={opponentCar.transform.position.z,5:F0}  " +
        $"coins {scene.ui.coins}  police {police}  active prop zones {scene.props.zones.Count(z => z.gameObject.activeSelf)}/{scene.props.zones.Count}");
}
Host.Quit();
