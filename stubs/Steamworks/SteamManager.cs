// Stand-in for the Steam client (Steamworks.NET's SteamManager): whether sign-in is up.

/// <summary>Steam start-up state.</summary>
public static class SteamManager
{
    /// <summary>True when the Steam client counts as signed in (always, here).</summary>
    public static bool Initialized { get; } = true;
}
