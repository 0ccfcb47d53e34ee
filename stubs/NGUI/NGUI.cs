// Stand-in for the NGUI user-interface library: labels, sprites, buttons, sliders, click sounds,
// tweens and the NGUITools helpers the game calls. Nothing is drawn; the host prints the labels.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public float fillAmount = 1f;
}

/// <summary>A method to call on a target, as a button's click list holds it.</summary>
public class EventDelegate
{
    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public MonoBehaviour target { get; }
    public string methodName { get; }

    public void Execute(params object[] args)
    {
        MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
    }
}

public class UIButtonColor : UIWidget
{
    public enum State { Normal, Hover, Pressed, Disabled }

    public Color defaultColor = Color.white;
    public Color hover = Color.white;
    public Color pressed = Color.white;
    public Color disabledColor = Color.white;
    private State state;

    public void SetState(State newState, bool instant)
    {
        state = newState;
        UpdateColor(instant);
    }

    /// <summary>Tints the widget with the colour of its current state.</summary>
    public void UpdateColor(bool instant)
    {
        switch (state)
        {
            case State.Hover: color = hover; break;
            case State.Pressed: color = pressed; break;
            case State.Disabled: color = disabledColor; break;
            default: color = defaultColor; break;
        }
    }
}

public class UIButton : UIButtonColor
{
    private bool enabledForInput = true;

    public readonly List<EventDelegate> onClick = new List<EventDelegate>();

    /// <summary>A disabled button ignores clicks and shows its disabled colour.</summary>
    public bool isEnabled
    {
        get { return enabledForInput; }
        set
        {
            enabledForInput = value;
            SetState(value ? State.Normal : State.Disabled, true);
        }
    }

    private void OnClick()
    {
        if (!isEnabled) return;
        foreach (EventDelegate d in onClick.ToArray()) d.Execute();
    }
}

public class UIProgressBar : UIWidget
{
    private float current;

    /// <summary>Called with the new value when the player moves the slider.</summary>
    public readonly List<EventDelegate> onChange = new List<EventDelegate>();

    public float value
    {
        get { return current; }
        set { current = Mathf.Clamp01(value); }
    }
}

public class UISlider : UIProgressBar { }

public class UIPlaySound : MonoBehaviour
{
    public AudioClip audioClip;

    /// <summary>Plays at NGUITools.soundVolume; at 0 nothing is heard.</summary>
    public void Play()
    {
        if (audioClip == null || NGUITools.soundVolume <= 0.01f) return;
        Debug.Log("sound: " + audioClip.name);
    }
}

public abstract class UITweener : MonoBehaviour
{
    private float duration = 1f;
    protected float factor;

    public void ResetToBeginning()
    {
        factor = 0f;
        OnUpdate(0f);
    }

    /// <summary>Runs back and forth between the start and end values while enabled.</summary>
    private void Update()
    {
        factor += Time.deltaTime / duration;
        float t = factor % 2f;
        OnUpdate(t > 1f ? 2f - t : t);
    }

    protected abstract void OnUpdate(float t);
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float t)
    {
        transform.localScale = from + (to - from) * t;
    }
}

public class TweenAlpha : UITweener
{
    protected override void OnUpdate(float t) { }
}

public static class Localization
{
    public static string language { get; set; } = "English";
}

public static class NGUITools
{
    /// <summary>Volume of every UIPlaySound; at 0 nothing is heard.</summary>
    public static float soundVolume { get; set; } = 1f;

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }

    /// <summary>A copy of the prefab as a child of the parent.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject copy = Object.Instantiate(prefab);
        copy.transform.parent = parent.transform;
        return copy;
    }

    /// <summary>Both bounds included.</summary>
    public static int RandomRange(int min, int max)
    {
        return min == max ? min : Random.Range(min, max + 1);
    }
}
