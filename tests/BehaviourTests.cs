/*
 * Drives the game through the GameTest base class and checks sound and small per-frame behaviours
 * by reading the captured log and the transforms of named scene objects. Child finds a direct
 * child by name. Heard counts log lines that read exactly "sound: " plus the name, so each logged
 * play counts once.
 */
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;
using Xunit;

/// <summary>Sound, and the small behaviours: spinning, wheels, suspension, brake light, skid trail, sky.</summary>
public class BehaviourTests : GameTest
{
    private static Transform Child(Transform parent, string name)
    {
        // First throws when no child has the name, so a renamed child fails the test at this
        // lookup rather than at an assertion.
        return Enumerable.Range(0, parent.childCount).Select(parent.GetChild).First(t => t.name == name);
    }

    private int Heard(string sound)
    {
        // Trim drops the carriage return that remains when the log's line breaks are "\r\n",
        // because only '\n' is split on.
        return Log.ToString().Split('\n').Count(l => l.Trim() == "sound: " + sound);
    }

    [Fact]
    public void EffectsPlayOnlyWhileOnAndAmbianceRepeatsWhilePlaying()
    {
        Drive();
        // Pausing and resuming twice comes before the waits, so the Ambiance timing below is
        // checked across pauses.
        Do("click ButtonPause", "click ButtonResume", "click ButtonPause", "click ButtonResume", "wait 14.5");
        // No Ambiance is logged within 14.5 s of waiting. One is logged by 15.5 s, and a second
        // within the following 30 s.
        Assert.Equal(0, Heard("Ambiance"));
        Do("wait 1");
        Assert.Equal(1, Heard("Ambiance"));
        Do("wait 30");
        Assert.Equal(2, Heard("Ambiance"));

        Do("click ButtonPause", "click ButtonPauseMainMenu", "wait 0.1", "click ButtonOptions", "click ButtonMusic 0.4", "click ButtonSoundFx 0", "click ButtonOptionsBack");
        // Emptying the captured log here means the DoesNotContain check below sees only what this
        // second run logs, with music at 0.4 and effects at 0.
        Log.GetStringBuilder().Clear();
        Do("click ButtonMarket", "click ButtonNextCar", "click ButtonPurchaseCar", "click ButtonMarketBack", "click ButtonPlay", "wait 5");
        ClearObstructions();
        Do("click ActivateNitro", "wait 20");
        PickupGenerator.Instance.Activate(PickupGenerator.Instance.PickupPoolList[0], Bus.transform.position + new Vector3(0f, 0f, 12f));
        Do("wait 1");
        // Removing the "sound: Music" lines first lets the music keep playing while every effect
        // (coins, nitro, pickup) must stay silent.
        Assert.DoesNotContain("sound:", Log.ToString().Replace("sound: Music", ""));
        Assert.True(SoundControls.Instance.Music.isPlaying);
        Assert.Equal(0.4f, SoundControls.Instance.Music.volume);
    }

    [Fact]
    public void WheelsSuspensionAndBrakeLightFollowTheBus()
    {
        Drive();
        Transform front = Child(Bus.transform, "FrontWheel");
        Transform middle = Child(Bus.transform, "MiddleWheel");
        Transform suspension = Child(Bus.GetComponent<CarUserControl>().bodyT, "FrontSuspension");
        Renderer brakeLight = Child(Bus.GetComponent<CarUserControl>().bodyT, "BrakeLight").GetComponent<Renderer>();
        Assert.False(brakeLight.enabled);

        // Dropping the front wheel to -0.2 must, within 0.1 s, carry the middle wheel to the same
        // world height and the front suspension to local y -0.2 (to 3 decimals). The middle wheel
        // must also have turned.
        front.localPosition = new Vector3(0f, -0.2f, 4f);
        Quaternion turned = middle.localRotation;
        Do("wait 0.1");
        Assert.Equal(front.position.y, middle.position.y);
        Assert.Equal(-0.2f, suspension.localPosition.y, 3);
        Assert.NotEqual(turned, middle.localRotation);

        ObstacleAhead(ObstacleProperties.ObstacleTypes.RoadBlock);
        Do("wait 1");
        Assert.True(brakeLight.enabled);
    }

    [Fact]
    public void CoinsSpinTheSkyFollowsAndASkidMarkGoesAfterItsPersistTime()
    {
        Drive();
        GameObject coin = EngineHost.Scene().First(go => go.name == "Coin0");
        CoinGenerator.Instance.Activate(coin.transform.parent.gameObject, Bus.transform.position + new Vector3(4.5f, 0f, 30f));
        Quaternion before = coin.transform.localRotation;
        Do("wait 0.5");
        // Precision 0 rounds both angles to whole degrees, so any turn from 89.5° up to 90.5° in
        // the 0.5 s passes.
        Assert.Equal(90f, Quaternion.Angle(before, coin.transform.localRotation), 0);

        Transform sky = Find<CameraMovement>().transform;
        // The object holding CameraMovement must sit 300 m ahead of the AutoCam on z, to 2
        // decimals.
        Assert.Equal(Find<UnityStandardAssets.Cameras.AutoCam>().transform.position.z + 300f, sky.position.z, 2);

        GameObject skid = EngineHost.Scene().First(go => go.GetComponent<SkidTrail>() != null);
        Do("wait 4.5");
        // The != and == used here are the engine object's operators, which treat a destroyed
        // object as null. The skid mark must therefore still exist after 5 s of waiting in this
        // test and be gone by 5.5 s.
        Assert.True(skid != null);
        Do("wait 0.5");
        Assert.True(skid == null);
    }
}
