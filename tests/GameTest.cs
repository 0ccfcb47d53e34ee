using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program as the example does, on empty prefs, fresh static state and a seeded
/// random generator, and feeds it the player's typed commands.
/// </summary>
public abstract class GameTest
{
    protected readonly StringWriter Log = new StringWriter();

    protected GameTest()
    {
        EngineHost.Reset();
        foreach (Type type in typeof(GameStateManager).Assembly.GetTypes())
        {
            foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly && !type.ContainsGenericParameters) f.SetValue(null, null);
        }
        GameStateManager.IsFirstOpen = true;
        CarMain.canSendInput = true;
        EngineHost.Output = Log;
        UnityEngine.Random.InitState(7);
        Scenes.Register();
    }

    /// <summary>Launches into the menu; a later play has the first-play flag cleared.</summary>
    protected void Launch(bool firstPlay = false)
    {
        if (!firstPlay) PlayerPrefs.SetInt("IsFirstPlay", 1);
        EngineHost.LoadFirstScene(Scenes.Menu);
        Program.Run(1);
    }

    /// <summary>Launches and plays until the bus is driving, with no obstacles laid unless wanted.</summary>
    protected void Drive(bool obstacles = false)
    {
        Launch();
        Do("click ButtonPlay", "wait 0.1");
        if (!obstacles) ClearObstructions();
        Do("click ButtonSkipIntro", "wait 4.5");
        Assert.Equal(GameStateManager.GameStates.Playing, GameStateManager.CurrentGameState);
    }

    protected void Do(params string[] commands)
    {
        foreach (string c in commands) Assert.Null(Program.Command(c));
    }

    protected void ClearObstructions()
    {
        ObstacleGenerator.Instance.RecycleAllObstacles();
        ObstacleGenerator.Instance.ObstaclePoolList.Clear();
        ObstacleGenerator.Instance.ObstaclePoolWithoutBridge.Clear();
    }

    protected static T Find<T>() where T : class
    {
        return UnityEngine.Object.FindObjectOfType(typeof(T)) as T;
    }

    protected static GameObject Active(string name)
    {
        return EngineHost.Scene().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
    }

    protected static string Label(string name)
    {
        return Active(name)?.GetComponent<UILabel>().text;
    }

    private protected static PlayerCarData Bus { get { return PlayerCarManager.Instance.CurrentPlayerCar; } }
    private protected static GameStateManager.GameStates State { get { return GameStateManager.CurrentGameState; } }
    private protected static UIManager.Menus Menu { get { return UIManager.Instance.CurrentMenu; } }

    /// <summary>Puts a pooled obstacle of the type on the bus's lane, the given metres ahead.</summary>
    private protected static GameObject ObstacleAhead(ObstacleProperties.ObstacleTypes type, float ahead = 12f)
    {
        ObstacleGenerator gen = ObstacleGenerator.Instance;
        GameObject obstacle = EngineHost.Scene().First(go => go.GetComponent<ObstacleProperties>() is ObstacleProperties p
                                                             && p.ObstacleType == type && !go.activeSelf);
        bool withoutBridge = obstacle.GetComponent<ObstacleProperties>().IsWithoutBridgeList;
        (withoutBridge ? gen.ObstaclePoolWithoutBridge : gen.ObstaclePoolList).Add(obstacle);
        gen.Activate(obstacle, Bus.transform.position + new Vector3(0f, 0f, ahead), withoutBridge);
        return obstacle;
    }
}
