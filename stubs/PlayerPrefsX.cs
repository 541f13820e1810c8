// Small working replacement for PlayerPrefsX, an outside plug-in that no registry serves: arrays
// kept through PlayerPrefs, each as one comma-separated string under its key. A missing key gives
// an empty array.
using System;
using UnityEngine;

public static class PlayerPrefsX
{
    public static int[] GetIntArray(string _key)
    {
        string stored = PlayerPrefs.GetString(_key);
        return stored.Length == 0 ? new int[0] : Array.ConvertAll(stored.Split(','), int.Parse);
    }

    public static bool SetIntArray(string _key, int[] _values)
    {
        PlayerPrefs.SetString(_key, string.Join(",", _values));
        return true;
    }

    public static bool[] GetBoolArray(string _key)
    {
        return Array.ConvertAll(GetIntArray(_key), value => value != 0);
    }

    public static bool SetBoolArray(string _key, bool[] _values)
    {
        return SetIntArray(_key, Array.ConvertAll(_values, value => value ? 1 : 0));
    }
}
