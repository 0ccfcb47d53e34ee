/*
 * Runs a three-step timed tutorial each time the object is enabled. It shows the speed panel with
 * its text, switches to the nitro panel, then ends. Enabling freezes game time and sets
 * IsTutorialActive, which makes ButtonEvents ignore steering presses. Steps are timed with real
 * time since startup, because scaled time is stopped, and each step lasts DurationPerText seconds.
 */
#region Usings
using System;
using UnityEngine;
#endregion

internal sealed class Tutorial : MonoBehaviour
{
    private static Tutorial instance;
    private float passedTime;
    private int tutStep;

    [SerializeField]
    private float durationPerText;
    [SerializeField]
    private GameObject speedTut;
    [SerializeField]
    private GameObject nitroTut;
    [SerializeField]
    private string speedText1;
    [SerializeField]
    private UILabel speedLabel;
    [SerializeField]
    private GameStateManager gameStateMan;
    
    internal static Tutorial Instance
    {
        get
        {
            if (Tutorial.instance != null)
            {
                return (Tutorial.instance);
            }
            Tutorial.instance = UnityEngine.Object.FindObjectOfType(typeof(Tutorial)) as Tutorial;
            if (Tutorial.instance != null)
            {
                return (Tutorial.instance);
            }
            Tutorial.instance = new GameObject("Tutorial").AddComponent<Tutorial>();
            return (Tutorial.instance);
        }
    }
    internal float DurationPerText
    {
        get
        {
            return (durationPerText);
        }
        set
        {
            durationPerText = value;
        }
    }
    internal GameObject SpeedTut
    {
        get
        {
            return (speedTut);
        }
        set
        {
            speedTut = value;
        }
    }
    internal GameObject NitroTut
    {
        get
        {
            return (nitroTut);
        }
        set
        {
            nitroTut = value;
        }
    }
    internal string SpeedText1
    {
        get
        {
            return (speedText1);
        }
        set
        {
            speedText1 = value;
        }
    }
    internal UILabel SpeedLabel
    {
        get
        {
            return (speedLabel);
        }
        set
        {
            speedLabel = value;
        }
    }
    internal GameStateManager GameStateMan
    {
        get
        {
            return (gameStateMan);
        }
        set
        {
            gameStateMan = value;
        }
    }


    /// <summary>
    /// Step 0 runs at once on enable. With a DurationPerText of 3, the nitro panel appears about 3
    /// s later and the tutorial closes about 3 s after that.
    /// </summary>
    private void OnEnable()
    {
        this.tutStep = 0;
        this.passedTime = Time.realtimeSinceStartup;
        GameStateMan.IsTutorialActive = true;
        this.NextStep();
        Time.timeScale = 0.0f;
    }

    private void Update()
    {
        // NextStep restamps passedTime, so each step waits the full duration measured from the
        // step before it.
        if ((this.DurationPerText + this.passedTime) < Time.realtimeSinceStartup)
        {
            this.NextStep();
        }
    }

    /// <summary>
    /// tutStep only advances from 0 to 1 to 2. Step 2 does not advance it, but it deactivates the
    /// object, which stops further calls from Update.
    /// </summary>
    private void NextStep()
    {
        this.passedTime = Time.realtimeSinceStartup;
        if (this.tutStep == 0)
        {
            this.SpeedLabel.text = this.SpeedText1;
            this.SpeedTut.SetActive(true);
            this.tutStep++;
        }
        else if (this.tutStep == 1)
        {
            this.SpeedTut.SetActive(false);
            this.NitroTut.SetActive(true);
            this.tutStep++;
        }
        else if (this.tutStep == 2)
        {
            // The last step hides the nitro panel, clears the first-play and tutorial flags,
            // restores normal time and deactivates this object. That stops Update, and the next
            // enable starts over at step 0.
            this.NitroTut.SetActive(false);
            GameStateMan.IsFirstPlay = false;
            GameStateMan.IsTutorialActive = false;
            Time.timeScale = 1.0f;
            this.gameObject.SetActive(false);
        }
    }
}
