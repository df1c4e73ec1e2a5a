/*
 * Checks touch-driven controls and the advertising-consent flow. Touch sets one simulated touch
 * and runs a frame, so each call is one frame of input, and Input.SetTouches with no arguments
 * clears all touches. Joystick and pedal areas are set by anchors alone, so their pixel extents
 * follow the screen size, which the pedal test briefly changes. The consent tests clear
 * PlayerPrefs first because the stored GDPR_EEA key and earlier choices change what the components
 * do, and the last test sends HTTP through a local listener acting as proxy to answer or refuse
 * the EEA lookup.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

public class TouchAndConsentTests
{
    /// <summary>
    /// With sizeDelta zero the rect is exactly the span between its anchors.
    /// </summary>
    static RectTransform Rect(Vector2 anchorMin, Vector2 anchorMax)
    {
        var rect = (RectTransform)new GameObject("Rect", typeof(RectTransform)).transform;
        rect.anchorMin = anchorMin;
        rect.anchorMax = anchorMax;
        rect.sizeDelta = Vector2.zero;
        return rect;
    }

    static void Touch(float x, float y, TouchPhase phase)
    {
        Input.SetTouches(new UnityEngine.Touch { position = new Vector2(x, y), phase = phase });
        Host.Frame();
    }

    [Fact]
    public void JoystickGivesInputAndATapFiresTheTanksGun()
    {
        Host.NewScene();
        var tank = FreeDriveScene.Player(Vector3.zero);
        tank.muzzle = tank.transform;
        // The shell carries a tracer light, which finds it here.
        tank.shellPrefab = Host.Prefab(new GameObject("Shell", typeof(Rigidbody), typeof(Light)));
        tank.gameObject.SetActive(true);
        var joystick = FreeDriveScene.Make("Joystick", Vector3.zero, typeof(Joystick)).GetComponent<Joystick>();
        // The area starts at 5 to 30 percent of the width, which on a 1920 wide screen is x 96 to
        // 576, a 480 px span.
        joystick.area = Rect(new Vector2(0.05f, 0), new Vector2(0.3f, 0.3f));
        joystick.stick = Rect(Vector2.zero, Vector2.zero);
        joystick.rT = Rect(Vector2.zero, Vector2.one);
        // Per-axis threshold below which input reads zero; the tap checks further down show that
        // six Moved frames between Began and Ended stop the shot, while none lets it fire.
        joystick.minInput = new Vector2(0.1f, 0.1f);
        joystick.frameThreshold = 5;
        joystick.gameObject.SetActive(true);
        Host.Frame();
        // After one frame the joystick has made the area square: 480 px tall, so anchorMax.y is
        // 480 / 1080.
        Assert.Equal(480f / 1080, joystick.area.anchorMax.y, 4);

        // The 480 px square spans x 96 to 576 and y 0 to 480.
        Touch(456, 240, TouchPhase.Moved);
        // x 456 is 120 px right of the centre 336 and the half-width is 240, giving 0.5; y 240 is
        // the centre, giving 0.
        Assert.Equal(new Vector2(0.5f, 0), joystick.input);
        // (350, 250) is 14 and 10 px from the centre, about 0.06 and 0.04 of the half-width, both
        // under minInput 0.1, so input is zero.
        Touch(350, 250, TouchPhase.Moved);
        Assert.Equal(Vector2.zero, joystick.input);
        // A touch in the far corner pulls the stick, but it stays within about 192 px of the
        // centre.
        Touch(97, 1, TouchPhase.Moved);
        Assert.True((joystick.stick.anchoredPosition - new Vector2(336, 240)).magnitude <= 192.01f);
        // With touches cleared input returns to zero, and the Moved-only touches so far have fired
        // no shell.
        Input.SetTouches();
        Host.Frame();
        Assert.Equal(Vector2.zero, joystick.input);
        Assert.Null(Object.FindObjectOfType<Light>());

        // A Began then Ended at one spot is a tap, and it spawns a shell moving along the tank's
        // forward at shellSpeed.
        Touch(300, 300, TouchPhase.Began);
        Touch(300, 300, TouchPhase.Ended);
        var shell = Object.FindObjectOfType<Light>();
        Assert.Equal(tank.transform.forward * tank.shellSpeed, shell.GetComponent<Rigidbody>().velocity);
        Object.Destroy(shell.gameObject);
        Touch(300, 300, TouchPhase.Began);
        for (int i = 0; i < 6; i++) Touch(300, 300, TouchPhase.Moved);
        Touch(300, 300, TouchPhase.Ended);
        Assert.Null(Object.FindObjectOfType<Light>());
    }

    [Fact]
    public void TouchPedalRisesWhileHeldAndFallsAfter()
    {
        Host.NewScene();
        var pedal = FreeDriveScene.Make("Pedal", Vector3.zero, typeof(RectTransform), typeof(UITouchInput)).GetComponent<UITouchInput>();
        var rect = pedal.GetComponent<RectTransform>();
        rect.anchorMin = new Vector2(0.8f, 0);
        rect.anchorMax = new Vector2(1, 0.3f);
        rect.sizeDelta = Vector2.zero;
        pedal.gameObject.SetActive(true);
        // (1800, 100) is inside the pedal, which spans x from 0.8 of the width and y up to 0.3 of
        // the height.
        Touch(1800, 100, TouchPhase.Stationary);
        Host.Run(0.18f);
        // The pedal rises while held: 0.3 after 0.18 s, and 1 after another second.
        Assert.Equal(10 * 0.02f * 1.5f, pedal.inputValue, 4);
        Host.Run(1);
        Assert.Equal(1, pedal.inputValue);
        // With time stopped the released pedal holds at 1; it falls to 0 only once time runs
        // again.
        Time.timeScale = 0;
        Input.SetTouches();
        Host.Run(1);
        Assert.Equal(1, pedal.inputValue);
        Time.timeScale = 1;
        Host.Run(1);
        Assert.Equal(0, pedal.inputValue);

        // At 1920 wide, x 1200 is left of the pedal's 1536 edge; at 1280 by 720 the edge is 1024
        // and y 100 is under 216, so that one frame sees the touch and pressed stays true.
        Touch(1200, 100, TouchPhase.Stationary);
        Assert.False(pedal.pressed);
        Screen.SetResolution(1280, 720, true);
        Host.Frame();
        Screen.SetResolution(1920, 1080, true);
        Assert.True(pedal.pressed);
    }

    /// <summary>
    /// The frame lets the popup decide from stored prefs whether to show itself.
    /// </summary>
    static UIGDPR StartWithPopup()
    {
        Host.NewScene();
        FreeDriveScene.Make("Utility", Vector3.zero, typeof(Utility)).SetActive(true);
        var popup = FreeDriveScene.Make("GDPR", Vector3.zero, typeof(UIGDPR)).GetComponent<UIGDPR>();
        popup.txtInfo = popup.gameObject.AddComponent<Text>();
        popup.gameObject.SetActive(true);
        Host.Frame();
        return popup;
    }

    [Fact]
    public void ConsentPopupAsksOnceAndStartsAdsOnlyWithConsent()
    {
        PlayerPrefs.DeleteAll();
        var popup = StartWithPopup();
        // With no stored prefs the popup shows, and its text starts with the product name.
        Assert.StartsWith(Application.productName + " personalizes your advertising", popup.txtInfo.text);
        // Toggling sets GDPR.Consent, yet the later SetConsent(false) leaves the ad service on
        // Utility.I.gg uninitialized.
        popup.ToggleConsent(true);
        Assert.True(GDPR.Consent);
        popup.SetConsent(false);
        Assert.False(Utility.I.gg.initialized);
        // A second start finds the stored choice and keeps the popup hidden.
        popup = StartWithPopup();
        Assert.False(popup.gameObject.activeSelf);
        // With GDPR_EEA stored as 1, consent initializes the ad service and leaves tracking
        // enabled.
        PlayerPrefs.SetInt("GDPR_EEA", 1);
        popup.SetConsent(true);
        Assert.True(Utility.I.gg.initialized);
        Assert.False(GDPR.disableTracking);
    }

    [Fact]
    public async Task GdprSetsOptOutAndAsksTheAdServiceWhetherInEea()
    {
        PlayerPrefs.DeleteAll();
        // A stored EEA flag with no consent makes GDPR opt out of analytics and limit tracking on
        // its first frame.
        PlayerPrefs.SetInt("GDPR_EEA", 1);
        Host.NewScene();
        FreeDriveScene.Make("GDPR", Vector3.zero, typeof(GDPR)).SetActive(true);
        Host.Frame();
        Assert.True(DataPrivacy.status.optOut && DataPrivacy.status.limitUserTracking && !DataPrivacy.status.analyticsEnabled);

        // Port 0 takes any free loopback port, and the HttpClient default proxy points at it, so
        // the EEA lookup arrives here as a proxy request whose request line holds the full URL.
        var server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        var proxy = HttpClient.DefaultProxy;
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port);
        try
        {
            // Serves one connection: reads the request line, skips headers up to the blank line,
            // and replies with a 37-byte JSON body reporting the request as in or near the EEA.
            var answer = Task.Run(() =>
            {
                using var client = server.AcceptTcpClient();
                var stream = client.GetStream();
                var reader = new StreamReader(stream);
                string request = reader.ReadLine();
                while (reader.ReadLine() != "") { }
                stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 37\r\nConnection: close\r\n\r\n{\"is_request_in_eea_or_unknown\":true}"));
                return request;
            });
            PlayerPrefs.DeleteAll();
            Host.NewScene();
            FreeDriveScene.Make("GDPR", Vector3.zero, typeof(GDPR)).SetActive(true);
            // Up to 500 frames 10 ms apart, about 5 s, wait for GDPR to store the answer.
            for (int i = 0; i < 500 && !PlayerPrefs.HasKey("GDPR_EEA"); i++) { Host.Frame(); Thread.Sleep(10); }
            Assert.True(GDPR.InEEA);
            Assert.Contains("adservice.google.com/getconfig/pubvendors", await answer);

            // With the listener stopped the proxy connection fails, so the test waits for any
            // logged message and expects GDPR_EEA to stay unset.
            server.Stop();
            string logged = null;
            Application.LogCallback log = (message, stack, type) => logged = message;
            Application.logMessageReceived += log;
            PlayerPrefs.DeleteAll();
            Host.NewScene();
            FreeDriveScene.Make("GDPR", Vector3.zero, typeof(GDPR)).SetActive(true);
            for (int i = 0; i < 500 && logged == null; i++) { Host.Frame(); Thread.Sleep(10); }
            Application.logMessageReceived -= log;
            Assert.NotNull(logged);
            Assert.False(PlayerPrefs.HasKey("GDPR_EEA"));
        }
        finally
        {
            // The proxy is process-wide, so it is restored even if an assertion throws.
            HttpClient.DefaultProxy = proxy;
        }
    }
}
