using System;
using UnityEngine;
using UnityEngine.UI;

// The free-drive scene as a Unity scene would hold it, built in code: each object is made inactive,
// given its components and fields, then activated.
public class FreeDriveScene
{
    public CarPlayer player;
    public DrivingAI opponent;
    public BrakeZone brakeZone;
    public FreeDriveCoin coin;
    public UIFreeDrive ui;
    public AudioManager audio;
    public PathWalkerCarDynamicPolice police;
    public DynamicObjects props;

    public static GameObject Make(string name, Vector3 position, params Type[] components)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.position = position;
        foreach (var c in components) go.AddComponent(c);
        return go;
    }

    public static BoxCollider Box(string name, Vector3 position, Vector3 size, bool trigger = false)
    {
        var box = Make(name, position, typeof(BoxCollider)).GetComponent<BoxCollider>();
        box.size = size;
        box.center = new Vector3(0, size.y / 2, 0);
        box.isTrigger = trigger;
        return box;
    }

    public static RCC_CarControllerSimple Car(string name, Vector3 position)
    {
        var go = Box(name, position, new Vector3(2, 1.5f, 4)).gameObject;
        go.layer = GameSettings.vehicleLayer;
        go.AddComponent<Rigidbody>();
        return go.AddComponent<RCC_CarControllerSimple>();
    }

    // An AI opponent that follows target, a point facing along its lane.
    public static DrivingAI Opponent(Vector3 position, Vector3 targetPosition)
    {
        var ai = Car("Opponent", position).gameObject.AddComponent<DrivingAI>();
        ai.gameObject.AddComponent<OpponentControl>();
        ai.target = Make("OpponentTarget", targetPosition).transform;
        ai.target.gameObject.SetActive(true);
        ai.avoidanceLayers = 1 << GameSettings.vehicleLayer;
        return ai;
    }

    public static CarPlayer Player(Vector3 position)
    {
        var car = Car("Player", position);
        // The player holds the pedal.
        car.gasInput = 1;
        return car.gameObject.AddComponent<CarPlayer>();
    }

    public static PathWalkerCarDynamicPolice Police(Vector3 position)
    {
        var car = Car("Police", position);
        car.enabled = false;
        car.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
        var ai = car.gameObject.AddComponent<DrivingAI>();
        ai.enabled = false;
        car.gameObject.AddComponent<PathWalkerCar>();
        var police = car.gameObject.AddComponent<PathWalkerCarDynamicPolice>();
        car.gameObject.layer = 0;
        police.activeOnDynamic = Make("Siren", position);
        police.activeOnDynamic.transform.parent = car.transform;
        police.onDestroy = Make("Smoke", position);
        police.onDestroy.transform.parent = car.transform;
        return police;
    }

    public static FreeDriveCoin Coin(Vector3 position)
    {
        var coin = Box("Coin", position, new Vector3(2, 2, 2), true).gameObject.AddComponent<FreeDriveCoin>();
        coin.effect = Host.Prefab(new GameObject("CoinEffect", typeof(ParticleSystem)));
        coin.effectDestroyAfter = 1;
        return coin;
    }

    public static UIFreeDrive FreeDriveUI()
    {
        var ui = Make("UIFreeDrive", Vector3.zero, typeof(UIFreeDrive)).GetComponent<UIFreeDrive>();
        ui.txtCoins = ui.gameObject.AddComponent<Text>();
        return ui;
    }

    public static AudioManager Audio()
    {
        var audio = Make("AudioManager", Vector3.zero, typeof(AudioSource), typeof(AudioManager)).GetComponent<AudioManager>();
        audio.coinPickup = new AudioClip { name = "coinPickup" };
        audio.volumeMulSounds = 0.8f;
        return audio;
    }

    public static DynamicObjects Props(params Vector3[] positions)
    {
        var props = Make("DynamicObjects", Vector3.zero, typeof(DynamicObjects)).GetComponent<DynamicObjects>();
        foreach (var p in positions)
        {
            var prop = Make("Prop", p, typeof(DynamicPropMoved));
            prop.transform.parent = props.transform;
            prop.SetActive(true);
        }
        return props;
    }

    public static FreeDriveScene Build()
    {
        Host.NewScene();
        var s = new FreeDriveScene();
        var utility = Make("Utility", Vector3.zero, typeof(Utility));
        s.props = Props(new Vector3(20, 0, 0), new Vector3(-20, 0, 60), new Vector3(20, 0, 140), new Vector3(-20, 0, 260), new Vector3(20, 0, 420));
        s.player = Player(Vector3.zero);
        s.opponent = Opponent(new Vector3(8, 0, 0), new Vector3(8, 0, 600));
        s.brakeZone = Box("BrakeZone", new Vector3(8, 0, 160), new Vector3(10, 4, 80), true).gameObject.AddComponent<BrakeZone>();
        s.brakeZone.targetSpeed = 30;
        s.coin = Coin(new Vector3(0, 0, 40));
        s.ui = FreeDriveUI();
        s.audio = Audio();
        s.police = Police(new Vector3(0, 0, 220));
        foreach (var go in new[] { utility, s.props.gameObject, s.player.gameObject, s.opponent.gameObject, s.brakeZone.gameObject,
            s.coin.gameObject, s.ui.gameObject, s.audio.gameObject, s.police.gameObject })
            go.SetActive(true);
        return s;
    }
}
