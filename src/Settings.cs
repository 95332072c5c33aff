/// <summary>
/// Holds static state shared across scenes and scripts: menu visibility, the chosen level, the win
/// flag and final time, the nickname, the music toggle and build data. win stores the final time
/// and sets hasWon. The menu reads hasWon to show its win screen until it clears the flag again.
/// </summary>
public class Settings
{
    private static bool _isMenuOpen = true;
    /// <summary>
    /// The value -1 marks that no level has been chosen yet, so selecting any level index counts as
    /// a change.
    /// </summary>
    private static int _level = -1;
    public static bool isSetup = false;
    public static bool hasWon = false;
    public static string _nickname = "Anonymous";
    public static int _minutes = 0;
    public static int _seconds = 0;
    public static float _tenths = 0;
    public static string[] levels = {"Paris", "DemoScene"};
    public static string version = "v0.0.3a";
    public static bool prod = false;
    /// <summary>
    /// MusicScript compares this with its own copy each frame to start or stop playback.
    /// </summary>
    public static bool isMusicEnabled = true;
    public static string leaderboardUrl = "https://gallefen.example";
    public static int getMinutes()
    {
        return _minutes;
    }

    public static int getSeconds()
    {
        return _seconds;
    }

    public static void setIsMenuOpen(bool value)
    {
        _isMenuOpen = value;
    }

    public static bool getIsMenuOpen()
    {
        return _isMenuOpen;
    }

    public static void win(int minutes, int seconds, float tenths)
    {
        _minutes = minutes;
        _seconds = seconds;
        _tenths = tenths;
        hasWon = true;
    }

    public void setWinState(bool state)
    {
        hasWon = state;
    }
    public static void setLevel(int level)
    {
        _level = level;
    }

    public static int getLevel()
    {
        return _level;
    }
}
