// Stand-in for the outside preference fields: each value is read and written through PlayerPrefs
// under its key, and onchange is raised when it is set.
using System;
using UnityEngine;

public abstract class PlayerPreference<T>
{
    public readonly string key;
    protected readonly T def;
    public event Action<T> onchange;

    protected PlayerPreference(string key, T def)
    {
        this.key = key;
        this.def = def;
    }

    protected abstract T Read();
    protected abstract void Write(T value);

    public T val
    {
        get { return Read(); }
        set
        {
            Write(value);
            if (onchange != null) onchange(value);
        }
    }
}

public class PlayerPreferenceInt : PlayerPreference<int>
{
    public PlayerPreferenceInt(string key, int def) : base(key, def) { }
    protected override int Read() { return PlayerPrefs.GetInt(key, def); }
    protected override void Write(int value) { PlayerPrefs.SetInt(key, value); }
}

public class PlayerPreferenceFloat : PlayerPreference<float>
{
    public PlayerPreferenceFloat(string key, float def) : base(key, def) { }
    protected override float Read() { return PlayerPrefs.GetFloat(key, def); }
    protected override void Write(float value) { PlayerPrefs.SetFloat(key, value); }
}

public class PlayerPreferenceBool : PlayerPreference<bool>
{
    public PlayerPreferenceBool(string key, bool def) : base(key, def) { }
    protected override bool Read() { return PlayerPrefs.GetInt(key, def ? 1 : 0) != 0; }
    protected override void Write(bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }
}

/// <summary>
/// A script field that holds a preference, given by the scene.
/// </summary>
[Serializable]
public class ScriptFieldPlayerPreferenceBool
{
    public PlayerPreferenceBool f;
}
