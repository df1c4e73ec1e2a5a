/*
 * Runs world behaviours and checks what they visibly produce: coin pickup with score, sound and
 * effect, prop zones switching with the player's distance, props moving to the zone square they
 * sit in, a spawner feeding a shared particle system, and an exhaust light copying another light.
 * Scenes come either from FreeDriveScene.Build for the full set-up or from Host.NewScene, with
 * parts switched on through DrivingTests.On. Time moves only through Host.Frame and Host.Run, so
 * each assertion depends on how many frames or seconds have passed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests
{
    [Fact]
    public void PlayersCarCollectsCoin()
    {
        var scene = FreeDriveScene.Build();
        var coinPosition = scene.coin.transform.position;
        while (scene.coin != null) Host.Frame();
        // One coin is worth 123, shown in the UI text, and the pickup clip is recorded once,
        // paired with 0.8.
        Assert.Equal(123, scene.ui.coins);
        Assert.Equal("123", scene.ui.txtCoins.text);
        Assert.Equal(new[] { (scene.audio.coinPickup, 0.8f) }, scene.audio.GetComponent<AudioSource>().played);
        // The effect appears at the coin's last position and is gone between 0.9 and 1.1 s later.
        var effect = Object.FindObjectOfType<ParticleSystem>();
        Assert.Equal(coinPosition, effect.transform.position);
        Host.Run(0.9f);
        Assert.NotNull(Object.FindObjectOfType<ParticleSystem>());
        Host.Run(0.2f);
        Assert.Null(Object.FindObjectOfType<ParticleSystem>());
    }

    [Fact]
    public void CoinIgnoresOtherCarsAndWorksWithoutFreeDriveUI()
    {
        Host.NewScene();
        var audio = DrivingTests.On(FreeDriveScene.Audio());
        var coin = DrivingTests.On(FreeDriveScene.Coin(new Vector3(0, 0, 20)));
        // A non-player car at full gas for 4 s leaves the coin and plays nothing; the player,
        // placed at x -20 and turned 90 degrees to face +x, then drives into it.
        DrivingTests.On(FreeDriveScene.Car("Other", Vector3.zero)).gasInput = 1;
        Host.Run(4);
        Assert.NotNull(coin);
        Assert.Empty(audio.GetComponent<AudioSource>().played);

        DrivingTests.On(FreeDriveScene.Player(new Vector3(-20, 0, 20))).transform.rotation = Quaternion.Euler(0, 90, 0);
        Host.Run(4);
        // Uses Unity's overloaded ==, which is true for a destroyed object, where Assert.Null
        // would see the still-live reference.
        Assert.True(coin == null);
        Assert.Single(audio.GetComponent<AudioSource>().played);
    }

    [Fact]
    public void PropZonesFollowThePlayer()
    {
        var scene = FreeDriveScene.Build();
        var zones = scene.props.zones;
        // Zones are named by their centres along z, at 0, 50, 150, 250 and 400, and each starts
        // with one prop.
        Assert.Equal(new[] { "(0.00, 0.00, 0.00)", "(0.00, 0.00, 50.00)", "(0.00, 0.00, 150.00)", "(0.00, 0.00, 250.00)", "(0.00, 0.00, 400.00)" }, zones.Select(z => z.name));
        Assert.All(zones, z => Assert.Equal(1, z.childCount));
        // With the player at the origin, only the zones at 0 and 50 are on after 0.1 s.
        Host.Run(0.1f);
        Assert.Equal(new[] { true, true, false, false, false }, zones.Select(z => z.gameObject.activeSelf));
        scene.player.transform.position = new Vector3(0, 0, 240);
        // Moving the player to z 240 turns every zone off within two frames, and 0.1 s later the
        // zones at 150 and 250 come on.
        Host.Frame();
        Host.Frame();
        Assert.Equal(new[] { false, false, false, false, false }, zones.Select(z => z.gameObject.activeSelf));
        Host.Run(0.1f);
        Assert.Equal(new[] { false, false, true, true, false }, zones.Select(z => z.gameObject.activeSelf));
    }

    [Fact]
    public void MovedPropJoinsItsNewSquareWhenDisabled()
    {
        var scene = FreeDriveScene.Build();
        var zones = scene.props.zones;
        var prop = zones[0].GetChild(0);
        // The prop keeps its parent while being disabled, and one frame later it sits under the
        // zone at 400, the square that holds z 390.
        prop.position = new Vector3(0, 0, 390);
        prop.gameObject.SetActive(false);
        Assert.Equal(zones[0], prop.parent);
        Host.Frame();
        Assert.Equal(zones[4], prop.parent);

        // Outside every square it stays where it is.
        prop.gameObject.SetActive(true);
        prop.position = new Vector3(0, 0, 1000);
        prop.gameObject.SetActive(false);
        Host.Frame();
        Assert.Equal(zones[4], prop.parent);

        // While the game quits nothing is reassigned.
        prop = zones[1].GetChild(0);
        prop.position = new Vector3(0, 0, 140);
        Host.Quit();
        Host.Frame();
        Assert.Equal(zones[1], prop.parent);
        // Cleared by hand so the quit state does not carry into later tests.
        Utility.quitting = false;
    }

    [Fact]
    public void ParticleSpawnerShowsAManualParticleThatFollowsIt()
    {
        Host.NewScene();
        var manager = FreeDriveScene.Make("Particles", Vector3.zero, typeof(ParticleSystem), typeof(ParticleManager)).GetComponent<ParticleManager>();
        var system = manager.GetComponent<ParticleSystem>();
        // Particles live 0.5 s, the spawner moves at 5 along z, and its particle waits one second
        // before showing.
        system.startLifetime = 0.5f;
        manager.particleSystems = new[] { system };
        var spawner = FreeDriveScene.Make("Spawner", new Vector3(1, 2, 3), typeof(Rigidbody), typeof(ParticleSpawner)).GetComponent<ParticleSpawner>();
        spawner.rigid = spawner.GetComponent<Rigidbody>();
        spawner.rigid.velocity = new Vector3(0, 0, 5);
        spawner.delay = 1;
        string error = null;
        // Only the first logged message is kept; toggling the spawner off and on before its delay
        // must log nothing.
        Application.LogCallback log = (message, stack, type) => error ??= message;
        Application.logMessageReceived += log;
        DrivingTests.On(manager);
        DrivingTests.On(spawner);
        spawner.enabled = false;
        spawner.enabled = true;
        Host.Run(0.9f);
        Application.logMessageReceived -= log;
        Assert.Null(error);
        // No particle yet before the one-second delay.
        Assert.Equal(0, system.particleCount);
        Host.Run(2);
        var shown = new ParticleSystem.Particle[1];
        // Two seconds later exactly one particle shows, at the spawner's position and with its
        // velocity, although the lifetime is 0.5 s.
        Assert.Equal(1, system.GetParticles(shown));
        Assert.Equal(spawner.transform.position, shown[0].position);
        Assert.Equal(new Vector3(0, 0, 5), shown[0].velocity);
        // Disabling removes the particle within a frame, and enabling again shows it on the next
        // frame without waiting out the delay.
        spawner.enabled = false;
        Host.Frame();
        Assert.Equal(0, system.particleCount);
        spawner.enabled = true;
        Host.Frame();
        Assert.Equal(1, system.particleCount);
    }

    [Fact]
    public void ExhaustLightMirrorsItsSourceUntilEitherIsGone()
    {
        Host.NewScene();
        var exhaust = FreeDriveScene.Make("Exhaust", Vector3.zero, typeof(ExtraExhaustLight)).GetComponent<ExtraExhaustLight>();
        exhaust.l = FreeDriveScene.Make("Source", Vector3.zero, typeof(Light)).GetComponent<Light>();
        exhaust.light = FreeDriveScene.Make("Target", Vector3.zero, typeof(Light)).GetComponent<Light>();
        DrivingTests.On(exhaust);
        exhaust.l.color = new Color(1, 0, 0);
        exhaust.l.intensity = 3;
        // The source's colour and intensity show on the target after one frame.
        Host.Frame();
        Assert.Equal(new Color(1, 0, 0), exhaust.light.color);
        Assert.Equal(3, exhaust.light.intensity);
        // Two frames pass because Object.Destroy takes effect at the end of the frame; then the
        // target's intensity is 0 and the component has removed itself.
        Object.Destroy(exhaust.l);
        Host.Frame();
        Host.Frame();
        Assert.Equal(0, exhaust.light.intensity);
        Assert.Null(exhaust.GetComponent<ExtraExhaustLight>());

        var other = FreeDriveScene.Make("Exhaust2", Vector3.zero, typeof(ExtraExhaustLight)).GetComponent<ExtraExhaustLight>();
        other.l = FreeDriveScene.Make("Source2", Vector3.zero, typeof(Light)).GetComponent<Light>();
        // This second mirror shares the same target, so destroying the target instead of the
        // source also removes the component.
        other.light = exhaust.light;
        DrivingTests.On(other);
        Host.Frame();
        Assert.NotNull(other.GetComponent<ExtraExhaustLight>());
        Object.Destroy(exhaust.light);
        Host.Frame();
        Host.Frame();
        Assert.Null(other.GetComponent<ExtraExhaustLight>());
    }
}
