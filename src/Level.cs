/*
 * Holds one level number set through SetLevel, and each Awake makes the newest object the static
 * Instance.
 */
using UnityEngine;

public class Level : MonoBehaviour
{
    public static Level Instance;
    private int level;

    private void Awake()
    {
        Instance = this;
    }

    public void SetLevel(int _level)
    {
        level = _level;
    }

    public int GetLevel()
    {
        return level;
    }
}
