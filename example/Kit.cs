using UnityEngine;

/// <summary>
/// Small helpers that lay out scene objects the way the editor would: named objects under a
/// parent, UI widgets, buttons wired to ButtonEvents, colliders and placeholder art.
/// </summary>
internal static class Kit
{
    internal static GameObject Obj(string name, Transform parent = null, bool active = true, float x = 0f, float z = 0f, string tag = null)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, 0f, z);
        if (tag != null) go.tag = tag;
        go.SetActive(active);
        return go;
    }

    internal static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component, new()
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    internal static UILabel Label(string name, Transform parent, string text = "")
    {
        UILabel label = Add<UILabel>(name, parent);
        label.text = text;
        return label;
    }

    internal static UISlider Slider(string name, Transform parent)
    {
        return Add<UISlider>(name, parent);
    }

    /// <summary>A button whose click calls the ButtonEvents method of the same name.</summary>
    internal static UIButton Button(string name, Transform parent, bool active = true)
    {
        GameObject go = Obj(name, parent, active);
        UIButton button = go.AddComponent<UIButton>();
        button.onClick.Add(new EventDelegate(go.AddComponent<ButtonEvents>(), name));
        return button;
    }

    /// <summary>A press-only button: NGUI sends OnPress to its ButtonEvents; it has no click.</summary>
    internal static UIButton PressButton(string name, Transform parent)
    {
        UIButton button = Add<UIButton>(name, parent);
        button.gameObject.AddComponent<ButtonEvents>();
        return button;
    }

    /// <summary>A button that calls the named method on another script.</summary>
    internal static UIButton Button(string name, Transform parent, MonoBehaviour target, string method)
    {
        UIButton button = Add<UIButton>(name, parent);
        button.onClick.Add(new EventDelegate(target, method));
        return button;
    }

    /// <summary>A slider whose change calls the ButtonEvents method of the same name with its value.</summary>
    internal static UISlider SliderButton(string name, Transform parent)
    {
        UISlider slider = Slider(name, parent);
        slider.onChange.Add(new EventDelegate(slider.gameObject.AddComponent<ButtonEvents>(), name));
        return slider;
    }

    internal static AudioClip Clip(string name)
    {
        return new AudioClip(name);
    }

    internal static UIPlaySound Sound(string name, Transform parent)
    {
        UIPlaySound sound = Add<UIPlaySound>(name, parent);
        sound.audioClip = Clip(name);
        return sound;
    }

    internal static AudioSource Source(string name, Transform parent)
    {
        AudioSource source = Add<AudioSource>(name, parent);
        source.clip = Clip(name);
        return source;
    }

    internal static Collider Box(GameObject go, float width, float length, bool trigger, string tag = null, float height = 2f)
    {
        Collider box = go.AddComponent<Collider>();
        box.size = new Vector3(width, height, length);
        box.isTrigger = trigger;
        if (tag != null) go.tag = tag;
        return box;
    }

    internal static AnimationClip Clip(string name, float length, params (float time, string method)[] events)
    {
        AnimationClip clip = new AnimationClip(name, length);
        foreach (var e in events) clip.events.Add(new AnimationEvent { time = e.time, functionName = e.method });
        return clip;
    }

    internal static Animation Anim(GameObject go, params AnimationClip[] clips)
    {
        Animation animation = go.AddComponent<Animation>();
        foreach (AnimationClip clip in clips) animation.AddClip(clip);
        return animation;
    }
}
