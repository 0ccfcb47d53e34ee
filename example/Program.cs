using System;
using System.Globalization;
using System.IO;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: does the engine's part only. It builds scnMenu and scnGame from the game's classes,
/// steps frames at 50 a second, turns typed commands into input, and prints the screen.
/// Commands, one a line: wait S | click NAME [VALUE] | press NAME | release NAME |
/// swipe up|down|left|right | touch S | tilt X | key escape | screen
/// </summary>
public static class Program
{
    /// <summary>The prefs file: $BUS_GAME_PREFS, else a file in the user's application data.</summary>
    private static string PrefsPath()
    {
        string path = Environment.GetEnvironmentVariable("BUS_GAME_PREFS");
        if (!string.IsNullOrEmpty(path)) return path;
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "bus-game", "playerprefs.json");
    }

    public static void Main()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        realTime = true;
        EngineHost.Reset();
        PlayerPrefs.Load(PrefsPath());
        // A fixed seed repeats a run's road layout: $BUS_GAME_SEED.
        if (int.TryParse(Environment.GetEnvironmentVariable("BUS_GAME_SEED"), out int seed)) UnityEngine.Random.InitState(seed);
        Scenes.Register();
        EngineHost.LoadFirstScene(Scenes.Menu);
        Run(1);
        Console.WriteLine(ScreenText());

        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            string error = Command(line);
            if (error != null) Console.WriteLine(error);
            else if (!EngineHost.QuitRequested) Console.WriteLine(ScreenText());
        }
    }

    /// <summary>The program plays in real time, as a device would; the tests step as fast as they can.</summary>
    private static bool realTime;

    /// <summary>
    /// Runs the given number of frames, stopping if the game quits. A scene loaded by the last
    /// frame gets its first frame too, so what is shown next is that scene as a player sees it.
    /// </summary>
    public static void Run(int frames)
    {
        Stopwatch clock = Stopwatch.StartNew();
        for (int i = 0; i < frames && !EngineHost.QuitRequested; i++)
        {
            EngineHost.Step();
            TimeSpan left = TimeSpan.FromSeconds((i + 1) * EngineHost.FrameTime) - clock.Elapsed;
            if (realTime && left > TimeSpan.Zero) Thread.Sleep(left);
            if (i == frames - 1 && EngineHost.SceneLoaded) frames++;
        }
    }

    /// <summary>Carries out one typed command; returns an error text, or null.</summary>
    public static string Command(string line)
    {
        string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        string verb = words[0].ToLowerInvariant();
        string arg = words.Length > 1 ? words[1] : null;
        switch (verb)
        {
            case "wait":
                Run((int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) / EngineHost.FrameTime));
                return null;
            case "click":
                return Click(arg, words.Length > 2 ? float.Parse(words[2], CultureInfo.InvariantCulture) : (float?)null);
            case "press":
            case "release":
                GameObject target = Active<Transform>(t => t.name == arg)?.gameObject;
                if (target == null) return "no active object " + arg;
                target.SendMessage("OnPress", verb == "press");
                Run(1);
                return null;
            case "swipe":
                return Swipe(arg);
            case "touch":
                Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
                Input.SetMouseButton(true);
                Run((int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) / EngineHost.FrameTime));
                Input.SetMouseButton(false);
                Run(1);
                return null;
            case "tilt":
                Input.acceleration = new Vector3(float.Parse(arg, CultureInfo.InvariantCulture), 0f, 0f);
                Run(1);
                return null;
            case "key":
                if (arg != "escape") return "only the escape key is known";
                Input.PressKey(KeyCode.Escape);
                Run(1);
                return null;
            case "screen":
                return null;
            default:
                return "unknown command " + verb;
        }
    }

    private static T Active<T>(Func<T, bool> match) where T : Component
    {
        return EngineHost.Scene().Where(go => go.activeInHierarchy)
                         .Select(go => go.GetComponent<T>())
                         .FirstOrDefault(c => c != null && match(c));
    }

    /// <summary>A click on the button of that name, or a slider moved to the value.</summary>
    private static string Click(string name, float? value)
    {
        if (value.HasValue)
        {
            UISlider slider = Active<UISlider>(s => s.name == name);
            if (slider == null) return "no active slider " + name;
            slider.value = value.Value;
            foreach (EventDelegate d in slider.onChange) d.Execute(value.Value);
        }
        else
        {
            UIButton button = Active<UIButton>(b => b.name == name);
            if (button == null) return "no active button " + name;
            button.SendMessage("OnClick");
        }
        Run(1);
        return null;
    }

    /// <summary>A drag of mouse button 0 across half the screen height.</summary>
    private static string Swipe(string direction)
    {
        float dx = 0f, dy = 0f, reach = Screen.height / 2f;
        switch (direction)
        {
            case "up": dy = reach; break;
            case "down": dy = -reach; break;
            case "left": dx = -reach; break;
            case "right": dx = reach; break;
            default: return "swipe up, down, left or right";
        }
        Vector3 start = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        Input.mousePosition = start;
        Input.SetMouseButton(true);
        Run(1);
        Input.mousePosition = start + new Vector3(dx, dy, 0f);
        Input.SetMouseButton(false);
        Run(1);
        return null;
    }

    /// <summary>What the player sees on the road: obstacles, coins, pickups and passenger savers.</summary>
    private static string Thing(GameObject go)
    {
        if (go.GetComponent<ObstacleProperties>() is ObstacleProperties obstacle) return obstacle.ObstacleType.ToString();
        if (go.GetComponent<PickupProperties>() is PickupProperties pickup) return pickup.PickupType + " pickup";
        if (go.GetComponent<PassengerSaverBehaviour>() is PassengerSaverBehaviour saver) return saver.SaverName;
        if (go.GetComponent<CoinProperties>() == null) return null;
        int coins = Enumerable.Range(0, go.transform.childCount).Count(i => go.transform.GetChild(i).gameObject.activeSelf);
        return coins == 0 ? null : coins + " coins";
    }

    /// <summary>What a player would see: scene, state, open menu, bus, labels and sliders.</summary>
    public static string ScreenText()
    {
        var text = new System.Text.StringBuilder();
        string scene = Application.loadedLevel == 0 ? Scenes.Menu : Scenes.Game;
        UIManager ui = UnityEngine.Object.FindObjectOfType(typeof(UIManager)) as UIManager;
        text.AppendFormat("[{0}] state: {1}, menu: {2}, time: {3:F2}s", scene, GameStateManager.CurrentGameState, ui != null ? ui.CurrentMenu.ToString() : "-", Time.time);
        SoundControls sounds = UnityEngine.Object.FindObjectOfType(typeof(SoundControls)) as SoundControls;
        if (sounds != null && sounds.Music.isPlaying) text.AppendFormat("\n  music playing at volume {0:F2}", sounds.Music.volume);
        PlayerCarManager cars = UnityEngine.Object.FindObjectOfType(typeof(PlayerCarManager)) as PlayerCarManager;
        if (Application.loadedLevel == 1 && cars != null && cars.CurrentPlayerCar != null)
        {
            Vector3 bus = cars.CurrentPlayerCar.transform.position;
            text.AppendFormat("\n  bus {0} at x {1:F1}, z {2:F1}", cars.CurrentPlayerCar.MarketName, bus.x, bus.z);
            string[] road = EngineHost.Scene().Where(g => g.activeInHierarchy)
                .Select(g => (thing: Thing(g), x: g.transform.position.x, dz: g.transform.position.z - bus.z))
                .Where(t => t.thing != null && t.dz > -5f && t.dz < 100f).OrderBy(t => t.dz)
                .Select(t => string.Format("{0} at x {1:F1}, {2:F0} m", t.thing, t.x, t.dz)).ToArray();
            if (road.Length > 0) text.Append("\n  ahead: " + string.Join("; ", road));
        }
        string[] buttons = EngineHost.Scene().Where(g => g.activeInHierarchy && g.GetComponent<UIButton>() != null && g.GetComponent<UIButton>().onClick.Count > 0)
                                             .Select(g => g.name).Distinct().ToArray();
        if (buttons.Length > 0) text.Append("\n  buttons: " + string.Join(", ", buttons));
        foreach (GameObject go in EngineHost.Scene().Where(g => g.activeInHierarchy))
        {
            UILabel label = go.GetComponent<UILabel>();
            if (label != null && label.text.Length > 0) text.AppendFormat("\n  {0}: {1}", go.name, label.text);
            UIProgressBar bar = go.GetComponent<UIProgressBar>();
            if (bar != null) text.AppendFormat("\n  {0}: {1:F2}", go.name, bar.value);
        }
        return text.ToString();
    }
}
