using UnityEngine;

/// <summary>
/// scriptable object for retrieving the current game version
/// </summary>
public class CurrentVersion : ScriptableObject
{
    public GameVersion version;

    /// <summary>
    /// Loads the asset on every call without caching. If the asset is missing, Load returns null
    /// and reading version throws.
    /// </summary>
    public static GameVersion GetVersion()
    {
        return Resources.Load<CurrentVersion>("Data/Config/CurrentVersion").version;
    }
}
