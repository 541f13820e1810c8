// Small working replacement for ZPlayerPrefs, an outside plug-in that no registry serves, which
// keeps ints in PlayerPrefs encrypted with the password and salt given to Initialize. This one
// keeps them through PlayerPrefs as they are.
using UnityEngine;

public static class ZPlayerPrefs
{
    public static void Initialize(string _password, string _salt) { }

    public static bool HasKey(string _key)
    {
        return PlayerPrefs.HasKey(_key);
    }

    public static int GetInt(string _key)
    {
        return PlayerPrefs.GetInt(_key);
    }

    public static void SetInt(string _key, int _value)
    {
        PlayerPrefs.SetInt(_key, _value);
    }

    public static void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }
}
