/// <summary>
/// Game modes as GlobalManager.SelectGameMode stores them.
/// </summary>
public static class GameObjects
{
    public const int ENDLESS = 1;
    public const int TIME = 2;
}
